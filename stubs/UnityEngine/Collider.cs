// Stands in for Unity's colliders (Collider, BoxCollider, CharacterController and their hit/collision records) on the plain physics of Physics.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		CollidedSides = 1,
		Above = 2,
		CollidedAbove = 2,
		Below = 4,
		CollidedBelow = 4
	}

	public class Collider : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool isTrigger;

		internal virtual Shape GetShape()
		{
			return Shape.Box(transform.position, Vector3.zero, 0f);
		}
	}

	// A box turned with its object about y only (pitch and roll are ignored), scaled by the lossy scale.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			Vector3 half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
			return Shape.Box(transform.TransformPoint(center), half, transform.eulerAngles.y);
		}
	}

	// An upright cylinder (radius, height, centre scaled by the lossy scale, never turned) moved by
	// Move against the solid boxes: boxes under it are ground, boxes in its way are walls.
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center = Vector3.zero;
		public float stepOffset = 0.3f;

		Vector3 lastVelocity;

		public Vector3 velocity { get { return lastVelocity; } }

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			float h = Math.Max(height * Math.Abs(s.y), 2f * r);
			Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			return new Shape { c = c, hx = r, hy = h * 0.5f, hz = r, cos = 1f, round = true };
		}

		public bool SimpleMove(Vector3 speed)
		{
			return (Move((new Vector3(speed.x, 0f, speed.z) + Physics.gravity) * Time.deltaTime) & CollisionFlags.CollidedBelow) != 0;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			const float eps = 0.001f;
			Vector3 start = transform.position;
			Shape me = GetShape();
			float r = me.hx, bottom0 = me.bottom, top0 = me.top;
			CollisionFlags flags = CollisionFlags.None;

			List<BoxCollider> boxes = new List<BoxCollider>();
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in Physics.LiveColliders())
			{
				BoxCollider box = c as BoxCollider;
				if (box != null && !box.isTrigger && !Carried(box) && !Physics.Ignored(this, box))
				{
					boxes.Add(box);
					shapes.Add(box.GetShape());
				}
			}

			// Sideways, in steps of half the radius: a box reaching above the step height that the
			// controller did not already overlap is a wall, pushed out of along its nearest face.
			List<int> walls = new List<int>();
			float lx, lz, kx, kz;
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape b = shapes[i];
				if (b.bottom < top0 && b.top > bottom0 + stepOffset && b.Distance2(me.c.x, me.c.z, out lx, out lz, out kx, out kz) >= (r - eps) * (r - eps))
				{
					walls.Add(i);
				}
			}
			float x = me.c.x, z = me.c.z;
			float len = (float)Math.Sqrt(motion.x * motion.x + motion.z * motion.z);
			int steps = len > 0f ? Math.Min(400, Math.Max(1, (int)Math.Ceiling(len / Math.Max(0.05f, r * 0.5f)))) : 0;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			HashSet<int> hitWalls = new HashSet<int>();
			for (int s = 0; s < steps; s++)
			{
				x += motion.x / steps;
				z += motion.z / steps;
				foreach (int i in walls)
				{
					Shape b = shapes[i];
					float d2 = b.Distance2(x, z, out lx, out lz, out kx, out kz);
					if (d2 >= (r - eps) * (r - eps))
					{
						continue;
					}
					float nx, nz, push;
					if (d2 > 1e-10f)
					{
						float d = (float)Math.Sqrt(d2);
						nx = (lx - kx) / d;
						nz = (lz - kz) / d;
						push = r - d;
					}
					else if (b.hx - Math.Abs(lx) < b.hz - Math.Abs(lz))
					{
						nx = lx < 0f ? -1f : 1f;
						nz = 0f;
						push = b.hx - Math.Abs(lx) + r;
					}
					else
					{
						nx = 0f;
						nz = lz < 0f ? -1f : 1f;
						push = b.hz - Math.Abs(lz) + r;
					}
					b.ToWorld(lx + nx * push, lz + nz * push, out x, out z);
					flags |= CollisionFlags.CollidedSides;
					if (hitWalls.Add(i))
					{
						hits.Add(new ControllerColliderHit(boxes[i].gameObject));
					}
				}
			}

			// Up and down: a box under the centre whose top the move would reach or pass (and which
			// is not more than half the controller's height above its feet) is ground to stand on.
			float bottom1 = bottom0 + motion.y;
			float ground = float.NegativeInfinity, ceiling = float.PositiveInfinity;
			float lift = Math.Max(stepOffset, me.hy);
			foreach (Shape b in shapes)
			{
				if (!b.Contains(x, z))
				{
					continue;
				}
				if (b.top >= bottom1 - eps && b.top <= bottom0 + lift && b.top > ground)
				{
					ground = b.top;
				}
				else if (motion.y > 0f && b.bottom >= top0 - eps && b.bottom < top0 + motion.y && b.bottom < ceiling)
				{
					ceiling = b.bottom;
				}
			}
			if (!float.IsNegativeInfinity(ground))
			{
				bottom1 = ground;
				flags |= CollisionFlags.CollidedBelow;
			}
			else if (!float.IsPositiveInfinity(ceiling))
			{
				bottom1 = ceiling - 2f * me.hy;
				flags |= CollisionFlags.CollidedAbove;
			}

			Vector3 end = start + new Vector3(x - me.c.x, bottom1 - bottom0, z - me.c.z);
			transform.position = end;
			lastVelocity = Time.deltaTime > 0f ? (end - start) / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit hit in hits)
			{
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}

		// Boxes on this object or below it move with it and never block it.
		bool Carried(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (t == transform)
				{
					return true;
				}
			}
			return false;
		}
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(GameObject gameObject)
		{
			this.gameObject = gameObject;
		}

		public GameObject gameObject { get; private set; }
	}

	// Sent only with rigidbodies, which the game does not use; kept for OnCollisionEnter's signature.
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
