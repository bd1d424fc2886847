// Stand-in for the Sfs2X client API (SmartFoxServer 2X): a list of typed elements.

using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// AddSFSObject is the only public adder here, while the real SFSArray also has AddBool,
    /// AddInt, AddUtfString and others.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> items = new List<SFSDataWrapper>();

        public int Count
        {
            get { return items.Count; }
        }

        public int Size()
        {
            return items.Count;
        }

        public void AddSFSObject(ISFSObject value)
        {
            Add(SFSDataWrapper.Of(SFSDataType.SFSObject, value));
        }

        public string GetUtfString(int index)
        {
            return (string)SFSDataWrapper.ToRef(items[index], index, SFSDataType.UtfString);
        }

        public int GetInt(int index)
        {
            return SFSDataWrapper.ToInt(items[index], index);
        }

        public long GetLong(int index)
        {
            return SFSDataWrapper.ToLong(items[index], index);
        }

        public bool GetBool(int index)
        {
            return SFSDataWrapper.ToBool(items[index], index);
        }

        public ISFSObject GetSFSObject(int index)
        {
            return (ISFSObject)SFSDataWrapper.ToRef(items[index], index, SFSDataType.SFSObject);
        }

        public ISFSArray GetSFSArray(int index)
        {
            return (ISFSArray)SFSDataWrapper.ToRef(items[index], index, SFSDataType.SFSArray);
        }

        public dynamic GetElementAt(int index)
        {
            return items[index].Data;
        }

        public void RemoveElementAt(int index)
        {
            items.RemoveAt(index);
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            SFSJson.WriteArray(sb, this);
            return sb.ToString();
        }

        public override string ToString()
        {
            return ToJson();
        }

        internal IEnumerable<SFSDataWrapper> Items
        {
            get { return items; }
        }

        internal void Add(SFSDataWrapper w)
        {
            items.Add(w);
        }
    }
}
