// Stand-in for NCMB.NCMBQuery<T> (NIFCLOUD mobile backend SDK): finds the records of one class in the
// stand-in backend; the result comes to the callback later on the main thread.
using System;
using System.Collections.Generic;

namespace NCMB
{
    public class NCMBQuery<T> where T : NCMBObject
    {
        readonly string _className;
        readonly List<KeyValuePair<string, object>> _equalTo = new List<KeyValuePair<string, object>>();

        public NCMBQuery(string className)
        {
            _className = className;
        }

        /// <summary>Keeps records whose key holds an equal value (numbers compare by value: 1 == 1L == 1.0).</summary>
        public NCMBQuery<T> WhereEqualTo(string key, object value)
        {
            _equalTo.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }

        /// <summary>Every matching record, oldest first; the list is empty when none match.</summary>
        public void FindAsync(Action<List<T>, NCMBException> callback)
        {
            List<T> results = new List<T>();
            NCMBException error = null;
            try
            {
                foreach (Dictionary<string, object> record in NCMBBackend.Find(_className, Matches))
                {
                    results.Add((T)NCMBObject.FromRecord(_className, record));
                }
            }
            catch (NCMBException e)
            {
                error = e;
                results = null;
            }
            if (callback != null)
            {
                UnityEngine.StandIn.MainThread.Post(() => callback(results, error));
            }
        }

        bool Matches(Dictionary<string, object> record)
        {
            foreach (KeyValuePair<string, object> condition in _equalTo)
            {
                object stored;
                record.TryGetValue(condition.Key, out stored);
                if (!NCMBBackend.ValuesEqual(stored, condition.Value))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
