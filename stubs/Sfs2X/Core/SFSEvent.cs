// Stand-in for the Sfs2X client API (SmartFoxServer 2X): events and their listener delegate.

using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary<string, object> parameters)
        {
            Type = type;
            Params = parameters ?? new Dictionary<string, object>();
        }

        public string Type { get; }

        public IDictionary<string, object> Params { get; }

        public override string ToString()
        {
            return "[" + GetType().Name + ": " + Type + "]";
        }
    }

    /// <summary>
    /// Only the eight events the app listens to are declared, while the real SFSEvent defines many
    /// more, such as CONNECTION_RETRY and ROOM_ADD.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, IDictionary<string, object> parameters)
            : base(type, parameters)
        {
        }
    }
}
