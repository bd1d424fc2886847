// Stand-in for the Sfs2X client API (SmartFoxServer 2X): a logged-in user.

namespace Sfs2X.Entities
{
    public class User
    {
        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }

        public override string ToString()
        {
            return "[User: " + Name + ", Id: " + Id + "]";
        }
    }
}
