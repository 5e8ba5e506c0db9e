// Stand-in for the Unity engine, which can't run here: 2D physics queries over the scene's colliders, and bodies that
// keep a velocity and take forces. Nothing moves by itself; the host places objects and delivers collisions (Scene.Collide).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		internal static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return ignored.Contains((collider1, collider2)); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		// Every enabled collider of an active object on a layer of the mask, nearest first; a negative distance casts backwards.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			if (distance < 0) { direction = -direction; distance = -distance; }
			direction = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				float hitDistance;
				if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0 && collider.Cast(origin, direction, out hitDistance) && hitDistance <= distance)
					hits.Add(new RaycastHit2D { collider = collider, distance = hitDistance });
			}
			return hits.OrderBy(hit => hit.distance).ToArray();
		}

		/// <summary>
		/// Casts on every layer, while Unity's Linecast and LinecastAll default to
		/// Physics2D.DefaultRaycastLayers, which leaves out the Ignore Raycast layer.
		/// </summary>
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) { return RaycastAll(start, end - start, (end - start).magnitude, -1); }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;

		/// <summary>
		/// Changes velocity at once by force / mass × fixedDeltaTime, whereas Unity stores the
		/// force and applies it during the next physics step.
		/// </summary>
		public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }

		// Turns with the body's rotation about z only, as in 2D physics.
		public void AddRelativeForce(Vector2 relativeForce) { AddForce(Quaternion.Euler(new Vector3(0, 0, transform.rotation.eulerAngles.z)) * relativeForce); }

		/// <summary>
		/// The position is ignored, so no torque arises, unlike Unity, which also turns the body
		/// when the position is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract Bounds bounds { get; }
		internal abstract bool Cast(Vector2 origin, Vector2 direction, out float distance);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 center;

		public override Bounds bounds
		{
			get
			{
				Vector3 a = transform.TransformPoint(center - size / 2), b = transform.TransformPoint(center + size / 2);
				return new Bounds((a + b) / 2, new Vector3(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y), 0));
			}
		}

		internal override bool Cast(Vector2 origin, Vector2 direction, out float distance)
		{
			Bounds box = bounds;
			float far = float.MaxValue;
			distance = 0;
			return Slab(origin.x, direction.x, box.center.x, box.size.x / 2, ref distance, ref far)
				&& Slab(origin.y, direction.y, box.center.y, box.size.y / 2, ref distance, ref far);
		}

		static bool Slab(float origin, float direction, float center, float extent, ref float near, ref float far)
		{
			if (direction == 0) return Math.Abs(origin - center) <= extent;
			float t1 = (center - extent - origin) / direction, t2 = (center + extent - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2, radius * 2, 0)); } }

		internal override bool Cast(Vector2 origin, Vector2 direction, out float distance)
		{
			Vector2 offset = origin - (Vector2)transform.TransformPoint(center);
			float b = offset.x * direction.x + offset.y * direction.y, c = offset.x * offset.x + offset.y * offset.y - radius * radius;
			distance = Math.Max(0, -b - MathF.Sqrt(Math.Max(0, b * b - c)));
			return c <= 0 || (b < 0 && b * b >= c);
		}
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class PhysicsMaterial2D : Object { }
}
