// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the client, talking to an in-process StandInServer.

using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.StandIn;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly object sync = new object();
        private readonly Queue<Pending> queue = new Queue<Pending>();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners =
            new Dictionary<string, List<EventListenerDelegate>>();

        private StandInServer server;
        private object link;
        private bool connected;

        public SmartFox()
        {
        }

        public bool IsConnected
        {
            get { lock (sync) { return connected; } }
        }

        public Room LastJoinedRoom { get; private set; }

        /// <summary>
        /// Connect opens no socket: it looks up the StandInServer registered under this host and
        /// port. A missing or refusing server yields a CONNECTION event with success false, whereas
        /// the real client connects over the network.
        /// </summary>
        public void Connect(string host, int port)
        {
            lock (sync)
            {
                if (link != null)
                {
                    return;
                }
            }
            StandInServer target = StandInServer.At(host, port);
            object newLink = target == null ? null : target.Accept(this);
            lock (sync)
            {
                if (newLink == null)
                {
                    Enqueue(SFSEvent.CONNECTION, null, "success", false);
                    return;
                }
                server = target;
                link = newLink;
                Enqueue(SFSEvent.CONNECTION, () =>
                {
                    if (link == newLink)
                    {
                        connected = true;
                    }
                }, "success", true);
            }
        }

        public void Send(IRequest request)
        {
            StandInServer target;
            object currentLink;
            lock (sync)
            {
                if (!connected || request == null)
                {
                    return;
                }
                target = server;
                currentLink = link;
            }
            // The request goes to the in-process server by a direct call; it is not serialized and
            // sent over a network as in the real client.
            target.Receive(currentLink, request);
        }

        public void ProcessEvents()
        {
            int count;
            lock (sync)
            {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Pending p;
                List<EventListenerDelegate> targets = null;
                lock (sync)
                {
                    p = queue.Dequeue();
                    if (p.OnDispatch != null)
                    {
                        p.OnDispatch();
                    }
                    List<EventListenerDelegate> list;
                    if (listeners.TryGetValue(p.Event.Type, out list))
                    {
                        targets = new List<EventListenerDelegate>(list);
                    }
                }
                if (targets != null)
                {
                    foreach (EventListenerDelegate listener in targets)
                    {
                        listener(p.Event);
                    }
                }
            }
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (sync)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(eventType, out list))
                {
                    list = new List<EventListenerDelegate>();
                    listeners[eventType] = list;
                }
                list.Add(listener);
            }
        }

        // Called by the server that owns the link: the connection is gone.
        internal void Dropped(object droppedLink, string reason)
        {
            lock (sync)
            {
                if (link == droppedLink)
                {
                    LoseLink(reason);
                }
            }
        }

        // Called by the server: queue an event, with the state change it makes when dispatched.
        internal void Deliver(string type, Action onDispatch, params object[] keysAndValues)
        {
            lock (sync)
            {
                Enqueue(type, onDispatch, keysAndValues);
            }
        }

        internal void SetLastJoinedRoom(Room room)
        {
            LastJoinedRoom = room;
        }

        private void LoseLink(string reason)
        {
            connected = false;
            link = null;
            server = null;
            Enqueue(SFSEvent.CONNECTION_LOST, () => LastJoinedRoom = null, "reason", reason);
        }

        private void Enqueue(string type, Action onDispatch, params object[] keysAndValues)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                args[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            queue.Enqueue(new Pending(new SFSEvent(type, args), onDispatch));
        }

        private sealed class Pending
        {
            public Pending(SFSEvent evt, Action onDispatch)
            {
                Event = evt;
                OnDispatch = onDispatch;
            }

            public SFSEvent Event { get; }

            public Action OnDispatch { get; }
        }
    }
}
