// Stand-in for the Unity engine's physics, plain: box-shaped colliders, a character controller that
// moves freely and lands on the top of solid colliders (ground only, no walls), and trigger enter
// events between trigger colliders and the character controller's object and its children.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
		Below = 4,
	}

	public class ControllerColliderHit
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// The world box around the collider's box, as placed by its transform.
		public Bounds bounds
		{
			get
			{
				Vector3 pos = transform.position, scale = transform.lossyScale, half = LocalSize / 2;
				Quaternion rot = transform.rotation;
				Bounds b = new Bounds { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = LocalCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
					Vector3 p = pos + rot * Vector3.Scale(scale, corner);
					b.min = new Vector3(Math.Min(b.min.x, p.x), Math.Min(b.min.y, p.y), Math.Min(b.min.z, p.z));
					b.max = new Vector3(Math.Max(b.max.x, p.x), Math.Max(b.max.y, p.y), Math.Max(b.max.z, p.z));
				}
				return b;
			}
		}

		/// Lowest and highest world height at which the vertical line through (x, z) is inside the box.
		internal bool VerticalSpan(float x, float z, out float bottom, out float top)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 scale = transform.lossyScale, half = LocalSize / 2;
			Vector3 a = inv * (new Vector3(x, 0, z) - transform.position), d = inv * Vector3.up;
			a = new Vector3(a.x / scale.x, a.y / scale.y, a.z / scale.z) - LocalCenter;
			d = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
			bottom = float.MinValue;
			top = float.MaxValue;
			float[] from = { a.x, a.y, a.z }, dir = { d.x, d.y, d.z }, size = { half.x, half.y, half.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-6f)
				{
					if (Math.Abs(from[i]) > size[i])
						return false;
					continue;
				}
				float t1 = (-size[i] - from[i]) / dir[i], t2 = (size[i] - from[i]) / dir[i];
				bottom = Math.Max(bottom, Math.Min(t1, t2));
				top = Math.Min(top, Math.Max(t1, t2));
			}
			return bottom <= top;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// Its shape is the unit box of its transform.
	public class MeshCollider : Collider
	{
	}

	/// A box one unit wide and two high around its transform's position.
	public class CharacterController : Collider
	{
		const float halfHeight = 1f;

		internal override Vector3 LocalSize { get { return new Vector3(1, 2 * halfHeight, 1); } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			CollisionFlags flags = CollisionFlags.None;
			float feet = from.y - halfHeight;
			if (motion.y <= 0)
			{
				foreach (Collider c in Engine.Colliders())
				{
					if (c.isTrigger || c.transform.IsPartOf(transform) || !c.VerticalSpan(to.x, to.z, out float bottom, out float top))
						continue;
					// Comes down onto the top from above, or stands on it (a slope may rise a little under the feet).
					if (feet >= top - 0.5f && feet >= bottom && to.y - halfHeight <= top)
					{
						to.y = top + halfHeight;
						flags = CollisionFlags.Below;
					}
				}
			}
			transform.position = to;
			return flags;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// Sends OnTriggerEnter to both objects when a trigger starts to overlap a collider of a character.
		internal static void Step()
		{
			var all = new List<Collider>(Engine.Colliders());
			foreach (Collider controller in all)
			{
				if (!(controller is CharacterController))
					continue;
				List<Collider> own = all.FindAll(c => c.transform.IsPartOf(controller.transform));
				foreach (Collider trigger in all)
				{
					if (!trigger.isTrigger || own.Contains(trigger))
						continue;
					Bounds area = trigger.bounds;
					foreach (Collider mine in own)
					{
						if (!area.Intersects(mine.bounds))
							touching.Remove((trigger, mine));
						else if (touching.Add((trigger, mine)))
						{
							Engine.Send(trigger.gameObject, "OnTriggerEnter", mine);
							Engine.Send(mine.gameObject, "OnTriggerEnter", trigger);
						}
					}
				}
			}
		}
	}
}
