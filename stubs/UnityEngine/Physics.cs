// Stand-in for the Unity engine: Rigidbody (integrated by Host.Frame, no collisions), colliders, Collision.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1, drag;
		public bool useGravity = true, freezeRotation;
		internal Vector3 force;
		public void WakeUp() { }
		public void AddForce(Vector3 f) => force += f;

		internal void Step(float dt)
		{
			// Gravity is never added here, whatever useGravity says; Unity's Rigidbody falls under
			// it.
			velocity += force / mass * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			transform.position += velocity * dt;
			force = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Collision
	{
		public GameObject gameObject { get; }
		public Transform transform => gameObject.transform;
		public Collision(GameObject other) { gameObject = other; }
	}
}
