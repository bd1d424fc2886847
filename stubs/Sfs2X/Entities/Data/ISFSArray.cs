// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the typed list interface.

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray
    {
        int Count { get; }
        int Size();

        void AddUtfString(string value);
        void AddInt(int value);
        void AddLong(long value);
        void AddBool(bool value);
        void AddDouble(double value);
        void AddSFSObject(ISFSObject value);
        void AddSFSArray(ISFSArray value);

        string GetUtfString(int index);
        int GetInt(int index);
        long GetLong(int index);
        bool GetBool(int index);
        double GetDouble(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
        dynamic GetElementAt(int index);

        void RemoveElementAt(int index);
        string ToJson();
    }
}
