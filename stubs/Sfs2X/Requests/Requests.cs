// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the requests a client sends.

using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    public class LoginRequest : IRequest
    {
        public LoginRequest(string userName)
            : this(userName, null, null, null)
        {
        }

        public LoginRequest(string userName, string password)
            : this(userName, password, null, null)
        {
        }

        public LoginRequest(string userName, string password, string zoneName)
            : this(userName, password, zoneName, null)
        {
        }

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
            Parameters = parameters;
        }

        public string UserName { get; }

        public string Password { get; }

        public string ZoneName { get; }

        public ISFSObject Parameters { get; }
    }

    public class JoinRoomRequest : IRequest
    {
        public JoinRoomRequest(string roomName)
        {
            RoomName = roomName;
        }

        public string RoomName { get; }
    }

    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters)
            : this(extCmd, parameters, null)
        {
        }

        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
        {
            ExtCmd = extCmd;
            Parameters = parameters;
            Room = room;
        }

        public string ExtCmd { get; }

        public ISFSObject Parameters { get; }

        public Room Room { get; }
    }
}
