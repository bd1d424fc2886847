// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the typed key/value container interface.

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        void PutUtfString(string key, string value);
        void PutInt(string key, int value);
        void PutBool(string key, bool value);
        void PutSFSObject(string key, ISFSObject value);

        string GetUtfString(string key);
        int GetInt(string key);
        long GetLong(string key);
        bool GetBool(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        int Size();
        string ToJson();
    }
}
