// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the typed list interface.

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray
    {
        int Count { get; }
        int Size();

        void AddSFSObject(ISFSObject value);

        string GetUtfString(int index);
        int GetInt(int index);
        long GetLong(int index);
        bool GetBool(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
        dynamic GetElementAt(int index);

        void RemoveElementAt(int index);
        string ToJson();
    }
}
