// Stand-in for NCMB.NCMBObject (NIFCLOUD mobile backend SDK): one record of a data class, saved to
// the stand-in backend files; the save's callback comes later on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace NCMB
{
    public class NCMBObject
    {
        static readonly string[] ReservedKeys = { "objectId", "createDate", "updateDate", "acl" };

        readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        // Keys set (or removed) since the last save; an update sends only these, as the SDK does.
        readonly HashSet<string> _changed = new HashSet<string>();
        NCMBACL _acl;
        bool _aclChanged;

        public NCMBObject(string className)
        {
            ClassName = className;
        }

        internal string ClassName { get; private set; }

        /// <summary>Null until the object is first saved or when it was built locally.</summary>
        public string ObjectId { get; internal set; }

        public NCMBACL ACL
        {
            get { return _acl; }
            set
            {
                _acl = value;
                _aclChanged = true;
            }
        }

        /// <summary>
        /// Reading a key the object does not hold throws. Setting null removes the key, here and,
        /// on the next save, on the server.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                if (!_fields.TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("NCMBObject has no key '" + key + "'.");
                }
                return value;
            }
            set
            {
                if (value == null)
                {
                    _fields.Remove(key);
                }
                else
                {
                    _fields[key] = value;
                }
                _changed.Add(key);
            }
        }

        public bool ContainsKey(string key)
        {
            return _fields.ContainsKey(key);
        }

        /// <summary>
        /// Creates the record (no ObjectId yet) or updates it with the keys changed since the last
        /// save. The data is written now; the callback runs at the next frame.
        /// </summary>
        public void SaveAsync(Action<NCMBException> callback = null)
        {
            NCMBException error = null;
            try
            {
                Dictionary<string, object> record = NCMBBackend.Save(ClassName, ObjectId, CollectChanges(), UniqueKey);
                ObjectId = (string)record["objectId"];
                _changed.Clear();
                _aclChanged = false;
                OnSaved();
            }
            catch (NCMBException e)
            {
                error = e;
            }
            Deliver(callback, error);
        }

        /// <summary>The field (if any) whose value must be unique among new records of this class.</summary>
        internal virtual string UniqueKey
        {
            get { return null; }
        }

        internal virtual bool IsReserved(string key)
        {
            return Array.IndexOf(ReservedKeys, key) >= 0;
        }

        /// <summary>What a save sends: every field for a new object, else the changed keys (null = remove).</summary>
        internal virtual Dictionary<string, object> CollectChanges()
        {
            Dictionary<string, object> changes = new Dictionary<string, object>();
            if (ObjectId == null)
            {
                foreach (KeyValuePair<string, object> pair in _fields)
                {
                    changes[pair.Key] = pair.Value;
                }
            }
            else
            {
                foreach (string key in _changed)
                {
                    object value;
                    _fields.TryGetValue(key, out value);
                    changes[key] = value;
                }
            }
            if ((ObjectId == null || _aclChanged) && _acl != null)
            {
                changes["acl"] = _acl.ToRecord();
            }
            foreach (string key in new List<string>(changes.Keys))
            {
                if (key != "acl" && IsReserved(key))
                {
                    changes.Remove(key);
                }
            }
            return changes;
        }

        internal virtual void OnSaved()
        {
        }

        /// <summary>All fields, for writing the object somewhere else (the device's session file).</summary>
        internal Dictionary<string, object> Fields
        {
            get { return new Dictionary<string, object>(_fields); }
        }

        /// <summary>Fills the object from a stored record; it then counts as unchanged.</summary>
        internal void Fill(string objectId, Dictionary<string, object> record)
        {
            ObjectId = objectId;
            foreach (KeyValuePair<string, object> pair in record)
            {
                if (!IsReserved(pair.Key))
                {
                    _fields[pair.Key] = pair.Value;
                }
            }
            _changed.Clear();
        }

        internal static NCMBObject FromRecord(string className, Dictionary<string, object> record)
        {
            NCMBObject obj = className == NCMBUser.UserClassName ? new NCMBUser() : new NCMBObject(className);
            obj.Fill((string)record["objectId"], record);
            return obj;
        }

        /// <summary>Hands the result to the callback at the start of the next frame, on the main thread.</summary>
        internal static void Deliver(Action<NCMBException> callback, NCMBException error)
        {
            if (callback != null)
            {
                MainThread.Post(() => callback(error));
            }
        }
    }
}
