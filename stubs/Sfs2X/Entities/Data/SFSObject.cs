// Stand-in for the Sfs2X client API (SmartFoxServer 2X): an ordered, typed key/value container.

using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        private readonly OrderedDictionary<string, SFSDataWrapper> data =
            new OrderedDictionary<string, SFSDataWrapper>();

        public static SFSObject NewFromJsonData(string json)
        {
            return SFSJson.ParseObject(json);
        }

        public void PutUtfString(string key, string value)
        {
            Put(key, SFSDataType.UtfString, value);
        }

        public void PutInt(string key, int value)
        {
            Put(key, SFSDataType.Int, value);
        }

        public void PutBool(string key, bool value)
        {
            Put(key, SFSDataType.Bool, value);
        }

        public void PutSFSObject(string key, ISFSObject value)
        {
            Put(key, SFSDataType.SFSObject, value);
        }

        public string GetUtfString(string key)
        {
            return (string)SFSDataWrapper.ToRef(Find(key), key, SFSDataType.UtfString);
        }

        public int GetInt(string key)
        {
            return SFSDataWrapper.ToInt(Find(key), key);
        }

        public long GetLong(string key)
        {
            return SFSDataWrapper.ToLong(Find(key), key);
        }

        public bool GetBool(string key)
        {
            return SFSDataWrapper.ToBool(Find(key), key);
        }

        public ISFSObject GetSFSObject(string key)
        {
            return (ISFSObject)SFSDataWrapper.ToRef(Find(key), key, SFSDataType.SFSObject);
        }

        public ISFSArray GetSFSArray(string key)
        {
            return (ISFSArray)SFSDataWrapper.ToRef(Find(key), key, SFSDataType.SFSArray);
        }

        public int Size()
        {
            return data.Count;
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            SFSJson.WriteObject(sb, this);
            return sb.ToString();
        }

        public override string ToString()
        {
            return ToJson();
        }

        internal IEnumerable<KeyValuePair<string, SFSDataWrapper>> Entries
        {
            get { return data; }
        }

        // A null value leaves the key absent, as the JSON form skips null.
        internal void Put(string key, SFSDataType type, object value)
        {
            if (value == null)
            {
                data.Remove(key);
            }
            else
            {
                data[key] = new SFSDataWrapper(type, value);
            }
        }

        private SFSDataWrapper Find(string key)
        {
            SFSDataWrapper w;
            return key != null && data.TryGetValue(key, out w) ? w : null;
        }
    }
}
