// Stand-in for Unity's 2D physics components (Rigidbody2D, colliders, collisions).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
    }
}
