// Stand-in for the SmartFoxServer 2X server: an in-process server with no game logic, for the Sfs2X stand-in client.

using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.StandIn
{
    public class SentRequest
    {
        public SentRequest(string cmd, SFSObject parameters)
        {
            Cmd = cmd;
            Params = parameters;
        }

        public string Cmd { get; }

        public SFSObject Params { get; }
    }

    public class StandInServer
    {
        private static readonly Dictionary<string, StandInServer> Registry =
            new Dictionary<string, StandInServer>();

        private readonly object sync = new object();
        private readonly List<ClientLink> clients = new List<ClientLink>();
        private readonly Dictionary<string, int> userIds = new Dictionary<string, int>();
        private readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private readonly List<SentRequest> requests = new List<SentRequest>();
        private int taken;
        private string outdatedUrl;
        private volatile bool refuseConnections;

        public StandInServer(string host, int port)
        {
            lock (Registry)
            {
                Registry[Key(host, port)] = this;
            }
        }

        public static StandInServer At(string host, int port)
        {
            lock (Registry)
            {
                StandInServer found;
                return Registry.TryGetValue(Key(host, port), out found) ? found : null;
            }
        }

        public bool RefuseConnections
        {
            get { return refuseConnections; }
            set { refuseConnections = value; }
        }

        public List<SentRequest> TakeSent()
        {
            lock (sync)
            {
                List<SentRequest> result = requests.GetRange(taken, requests.Count - taken);
                taken = requests.Count;
                return result;
            }
        }

        public void DropConnections()
        {
            List<ClientLink> dropped;
            lock (sync)
            {
                dropped = new List<ClientLink>(clients);
                clients.Clear();
            }
            foreach (ClientLink c in dropped)
            {
                c.Client.Dropped(c, "drop");
            }
        }

        public void SetOutdated(string url)
        {
            lock (sync)
            {
                outdatedUrl = url;
            }
        }

        public void UserExitRoom(string roomName, string userName)
        {
            lock (sync)
            {
                Room room;
                if (roomName == null || !rooms.TryGetValue(roomName, out room))
                {
                    return;
                }
                int id;
                if (userName == null || !userIds.TryGetValue(userName, out id))
                {
                    id = 0;
                }
                foreach (ClientLink c in clients)
                {
                    if (c.Rooms.Contains(roomName))
                    {
                        c.Client.Deliver(SFSEvent.USER_EXIT_ROOM, null,
                            "user", new User(id, userName), "room", room);
                    }
                }
            }
        }

        public void SendExtension(string cmd, string json)
        {
            SendExtension(cmd, SFSObject.NewFromJsonData(json));
        }

        public void SendExtension(string cmd, SFSObject parameters)
        {
            string json = parameters == null ? "{}" : parameters.ToJson();
            lock (sync)
            {
                foreach (ClientLink c in clients)
                {
                    if (c.UserName != null)
                    {
                        c.Client.Deliver(SFSEvent.EXTENSION_RESPONSE, null,
                            "cmd", cmd, "params", SFSObject.NewFromJsonData(json), "room", null);
                    }
                }
            }
        }

        // A client connects; returns its link, or null when connections are refused.
        internal object Accept(SmartFox client)
        {
            if (refuseConnections)
            {
                return null;
            }
            ClientLink link = new ClientLink(client);
            lock (sync)
            {
                clients.Add(link);
            }
            return link;
        }

        internal void Detach(object link)
        {
            lock (sync)
            {
                clients.Remove((ClientLink)link);
            }
        }

        internal void Receive(object link, IRequest request)
        {
            lock (sync)
            {
                ClientLink c = (ClientLink)link;
                if (!clients.Contains(c))
                {
                    return;
                }
                LoginRequest login = request as LoginRequest;
                if (login != null)
                {
                    Login(c, login);
                    return;
                }
                JoinRoomRequest join = request as JoinRoomRequest;
                if (join != null)
                {
                    Join(c, join);
                    return;
                }
                ExtensionRequest ext = request as ExtensionRequest;
                if (ext != null)
                {
                    // Extension requests get no reply here; only a copy of their parameters is
                    // kept.
                    SFSObject copy = SFSObject.NewFromJsonData(
                        ext.Parameters == null ? "{}" : ext.Parameters.ToJson());
                    requests.Add(new SentRequest(ext.ExtCmd, copy));
                }
            }
        }

        private void Login(ClientLink c, LoginRequest login)
        {
            string name = login.UserName;
            if (string.IsNullOrEmpty(name))
            {
                c.Client.Deliver(SFSEvent.LOGIN_ERROR, null, "errorMessage", "User name is empty");
                return;
            }
            int id;
            if (!userIds.TryGetValue(name, out id))
            {
                id = userIds.Count + 1;
                userIds[name] = id;
            }
            c.UserName = name;
            SFSObject data = new SFSObject();
            data.PutUtfString("idUser", id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            data.PutUtfString("nameUser", name);
            data.PutUtfString("password", "pw" + id);
            if (outdatedUrl != null)
            {
                data.PutBool("updateRequired", true);
                data.PutUtfString("googlePlayURL", outdatedUrl);
                outdatedUrl = null;
            }
            User user = new User(id, name);
            SmartFox client = c.Client;
            client.Deliver(SFSEvent.LOGIN, null, "user", user, "data", data);
        }

        private void Join(ClientLink c, JoinRoomRequest join)
        {
            string roomName = join.RoomName;
            if (c.UserName == null || string.IsNullOrEmpty(roomName))
            {
                c.Client.Deliver(SFSEvent.ROOM_JOIN_ERROR, null, "errorMessage",
                    c.UserName == null ? "Not logged in" : "Room name is empty");
                return;
            }
            Room room;
            // A room that does not exist is created on join, whereas the real server answers such
            // a join with a join error.
            if (!rooms.TryGetValue(roomName, out room))
            {
                room = new Room(rooms.Count + 1, roomName);
                rooms[roomName] = room;
            }
            c.Rooms.Add(roomName);
            SmartFox client = c.Client;
            client.Deliver(SFSEvent.ROOM_JOIN, () => client.SetLastJoinedRoom(room), "room", room);
        }

        private static string Key(string host, int port)
        {
            return (host ?? string.Empty).ToLowerInvariant() + ":" + port;
        }

        private sealed class ClientLink
        {
            public ClientLink(SmartFox client)
            {
                Client = client;
            }

            public SmartFox Client { get; }

            public string UserName { get; set; }

            public HashSet<string> Rooms { get; } = new HashSet<string>();
        }
    }
}
