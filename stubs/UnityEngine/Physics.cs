// Stand-in for the engine's physics, kept plain: every collider is the box of its bounds, raycasts
// hit the nearest box, and triggers fire when bounds start or stop overlapping (Engine.PhysicsStep).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world box round a unit box scaled, turned and placed by the transform.</summary>
		public virtual Bounds bounds
		{
			get
			{
				Vector3 half = transform.lossyScale * 0.5f, x = transform.right * half.x, y = transform.up * half.y, z = transform.forward * half.z;
				Vector3 extents = new Vector3(Abs(x.x) + Abs(y.x) + Abs(z.x), Abs(x.y) + Abs(y.y) + Abs(z.y), Abs(x.z) + Abs(y.z) + Abs(z.z));
				return new Bounds(transform.position, extents * 2);
			}
		}

		static float Abs(float f) { return System.MathF.Abs(f); }

		internal bool live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * System.MathF.Max(System.MathF.Abs(s.x), System.MathF.Max(System.MathF.Abs(s.y), System.MathF.Abs(s.z)));
				return new Bounds(transform.position, new Vector3(d, d, d));
			}
		}
	}

	public class CharacterController : Collider
	{
		/// <summary>Moves level by speed × deltaTime.</summary>
		public void SimpleMove(Vector3 speed)
		{
			transform.position = transform.position + new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
		}
	}

	public class Rigidbody : Component
	{
		internal Vector3 velocity, force;

		/// <summary>Takes effect on the next physics step (mass 1).</summary>
		public void AddForce(Vector3 force) { this.force = this.force + force; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Engine.Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = c.bounds.Entry(ray);
				if (t >= 0 && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, ~0);
		}
	}
}
