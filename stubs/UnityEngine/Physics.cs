// Stand-in for the engine (not the real UnityEngine): 2D bodies, colliders and contacts (no solver; the host delivers contacts).
using System;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        [NonSerialized] Vector2? moveTo;

        // Applied at the next fixed step.
        public void MovePosition(Vector2 position) { moveTo = position; }

        internal void Step(float dt)
        {
            Vector3 p = transform.position;
            if (moveTo.HasValue) { p.x = moveTo.Value.x; p.y = moveTo.Value.y; moveTo = null; }
            else { p.x += velocity.x * dt; p.y += velocity.y * dt; }
            transform.position = p;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CapsuleCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }
    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }
}
