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
        /// <summary>
        /// Password and zone are ignored here; the real request sends both to the server.
        /// </summary>
        public LoginRequest(string userName, string password, string zoneName)
        {
            UserName = userName;
        }

        public string UserName { get; }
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
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
        {
            ExtCmd = extCmd;
            Parameters = parameters;
        }

        public string ExtCmd { get; }

        public ISFSObject Parameters { get; }
    }
}
