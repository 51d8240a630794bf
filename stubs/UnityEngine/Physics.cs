// Stand-in for Unity's physics, plain: bodies keep velocities that forces change and that move them; no gravity, no collision solving, triggers by collider radius.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public float mass = 1;
		public float drag = 0;
		public float angularDrag = 0.05f;
		public Vector3 centerOfMass = Vector3.zero;
		public bool isKinematic;
		private Vector3 force = Vector3.zero;
		private Vector3 torque = Vector3.zero;
		private bool sleeping;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		private Vector3 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		public void AddForce(Vector3 force)
		{
			this.force = this.force + force;
			sleeping = false;
		}

		public void AddRelativeForce(Vector3 force)
		{
			AddForce(transform.TransformDirection(force));
		}

		public void AddTorque(Vector3 torque)
		{
			this.torque = this.torque + torque;
			sleeping = false;
		}

		public void AddTorque(float x, float y, float z)
		{
			AddTorque(new Vector3(x, y, z));
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			AddTorque(transform.TransformDirection(torque));
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force));
		}

		// Pushes away from the centre (lowered by upwardsModifier), fading to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			float distance = Vector3.Distance(position, explosionPosition);
			// A zero radius gives no force here, since no distance is below it; Unity instead
			// applies the full force at any distance when the radius is zero.
			if (distance >= explosionRadius)
				return;
			Vector3 direction = (position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(direction * explosionForce * (1 - distance / explosionRadius));
		}

		public void Sleep()
		{
			sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}

		internal void step(float dt)
		{
			if (isKinematic || sleeping)
			{
				force = Vector3.zero;
				torque = Vector3.zero;
				return;
			}
			velocity = (velocity + force * (dt / mass)) * Mathf.Max(0, 1 - drag * dt);
			// Torque is divided by mass here, where Unity divides it by the body's inertia tensor,
			// so spin rates differ from Unity's.
			angularVelocity = (angularVelocity + torque * (dt / mass)) * Mathf.Max(0, 1 - angularDrag * dt);
			force = Vector3.zero;
			torque = Vector3.zero;
			transform.position = transform.position + velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0)
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	// A sphere of the given radius around the object's position, as scene data.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
	}

	public class SphereCollider : Collider
	{
	}

	public class PhysicMaterial : Object
	{
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	// What the host hands to OnCollisionEnter, OnCollisionStay and OnCollisionExit.
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity = Vector3.zero;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.rigidbody; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class LayerMask
	{
		private static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "WaterLevel" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}

	// There is no geometry, so no ray hits anything.
	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return new RaycastHit[0];
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return new RaycastHit[0];
		}
	}
}
