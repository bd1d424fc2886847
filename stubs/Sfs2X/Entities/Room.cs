// Stand-in for the Sfs2X client API (SmartFoxServer 2X): a room on the server.

namespace Sfs2X.Entities
{
    public class Room
    {
        public Room(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }

        public override string ToString()
        {
            return "[Room: " + Name + ", Id: " + Id + "]";
        }
    }
}
