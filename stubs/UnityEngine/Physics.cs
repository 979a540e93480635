// Stand-in for Unity's Rigidbody, Collider and Collision: values only, no physics.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public float mass = 1, drag;
        public Vector3 velocity;
        internal override string Describe() { return velocity == Vector3.zero ? null : "velocity: " + velocity; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public GameObject gameObject { get; private set; }
        /// <summary>
        /// Gives the other object's first Collider; Unity gives the collider actually hit.
        /// </summary>
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
        public Transform transform { get { return gameObject.transform; } }
        internal Collision(GameObject other) { gameObject = other; }
    }
}
