// Stand-in for NCMB.NCMBACL (NIFCLOUD mobile backend SDK): who may read or write an object. The
// stand-in backend stores it with the object and enforces nothing.
using System.Collections.Generic;

namespace NCMB
{
    public class NCMBACL
    {
        // Key "*" is everyone, any other key a user's objectId; value: "read"/"write" -> true.
        readonly Dictionary<string, Dictionary<string, object>> _access = new Dictionary<string, Dictionary<string, object>>();

        public bool PublicReadAccess
        {
            set { Set("*", "read", value); }
        }

        public void SetReadAccess(string objectId, bool allowed)
        {
            Set(objectId, "read", allowed);
        }

        public void SetWriteAccess(string objectId, bool allowed)
        {
            Set(objectId, "write", allowed);
        }

        void Set(string who, string right, bool allowed)
        {
            Dictionary<string, object> rights;
            if (!_access.TryGetValue(who, out rights))
            {
                rights = new Dictionary<string, object>();
                _access[who] = rights;
            }
            if (allowed)
            {
                rights[right] = true;
            }
            else
            {
                rights.Remove(right);
                if (rights.Count == 0)
                {
                    _access.Remove(who);
                }
            }
        }

        /// <summary>The stored form, as the REST API writes it: {"*":{"read":true},...}.</summary>
        internal Dictionary<string, object> ToRecord()
        {
            Dictionary<string, object> record = new Dictionary<string, object>();
            foreach (KeyValuePair<string, Dictionary<string, object>> pair in _access)
            {
                record[pair.Key] = new Dictionary<string, object>(pair.Value);
            }
            return record;
        }
    }
}
