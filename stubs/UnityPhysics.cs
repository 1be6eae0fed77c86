// Stand-in for Unity's 2D physics, plain: bodies move by their velocity with gravity and rest on
// the top of a solid box without a body below them; box colliders report trigger entries and take
// rays. Only the members the scripts and the example host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Rigidbody2D : Component
	{
		public const float fixedDeltaTime = 0.02f;
		public Vector2 velocity, centerOfMass;
		public float mass = 1, gravityScale = 1;
		public RigidbodyConstraints2D constraints;

		public void AddForce(Vector2 force) { velocity = velocity + force * (fixedDeltaTime / mass); }
	}

	public struct JointMotor2D
	{
		public float motorSpeed, maxMotorTorque;
	}

	public class HingeJoint2D : Behaviour
	{
		public bool useMotor;
		public JointMotor2D motor;
		/// <summary>
		/// This gives the motor's target speed whenever the motor is on and ignores maxMotorTorque,
		/// whereas Unity's jointSpeed is the joint's measured speed.
		/// </summary>
		public float jointSpeed { get { return useMotor ? motor.motorSpeed : 0; } }
	}

	/// <summary>A box, unscaled, centred on its object's position plus the offset.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = Vector2.one, offset;
		public bool isTrigger;

		internal Vector2 min { get { return (Vector2)transform.position + offset + size * -0.5f; } }
		internal Vector2 max { get { return (Vector2)transform.position + offset + size * 0.5f; } }

		public bool OverlapPoint(Vector2 point)
		{
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
		}

		internal bool Overlaps(Collider2D other)
		{
			return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float distance;
		public Collider2D collider;
	}

	public static class Physics2D
	{
		const float gravity = -9.81f;
		internal static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>The nearest box of the mask's layers that the ray meets within the distance.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D nearest = new RaycastHit2D();
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				float near = 0, far = distance;
				if (!Slab(origin.x, direction.x, collider.min.x, collider.max.x, ref near, ref far)) continue;
				if (!Slab(origin.y, direction.y, collider.min.y, collider.max.y, ref near, ref far)) continue;
				if (nearest.collider == null || near < nearest.distance)
					nearest = new RaycastHit2D { point = origin + direction * near, distance = near, collider = collider };
			}
			return nearest;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (direction == 0) return origin >= min && origin <= max;
			float a = (min - origin) / direction, b = (max - origin) / direction;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return near <= far;
		}

		internal static void Step(float delta)
		{
			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				body.velocity.y += gravity * body.gravityScale * delta;
				Collider2D own = body.GetComponent<Collider2D>();
				float bottom = Bottom(body, own);
				body.transform.position = body.transform.position + (Vector3)(body.velocity * delta);
				if (body.velocity.y > 0) continue;
				foreach (Collider2D ground in colliders)
				{
					if (ground.isTrigger || ground.GetComponent<Rigidbody2D>() != null) continue;
					float left = own == null ? body.transform.position.x : own.min.x, right = own == null ? left : own.max.x;
					if (right < ground.min.x || left > ground.max.x || bottom < ground.max.y - 0.001f) continue;
					float now = Bottom(body, own);
					if (now >= ground.max.y) continue;
					body.transform.position = body.transform.position + new Vector3(0, ground.max.y - now);
					body.velocity.y = 0;
				}
			}

			HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// A trigger pair here needs no Rigidbody2D, while Unity sends OnTriggerEnter2D
					// only when at least one of the two has one. No exit or stay messages are
					// sent.
					if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
					current.Add((a, b));
					if (overlaps.Contains((a, b))) continue;
					a.gameObject.SendMessage("OnTriggerEnter2D", b);
					b.gameObject.SendMessage("OnTriggerEnter2D", a);
				}
			overlaps.Clear();
			overlaps.UnionWith(current);
		}

		static float Bottom(Rigidbody2D body, Collider2D own)
		{
			return own == null ? body.transform.position.y : own.min.y;
		}
	}
}
