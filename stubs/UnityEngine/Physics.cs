// Stands in for Unity's Physics (PhysX) and LayerMask: plain box checks, ignore lists, trigger enters and layer names.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(Pair.Comparer);
		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(Pair.Comparer);
		static readonly Dictionary<Collider, Vector3> lastCenters = new Dictionary<Collider, Vector3>(ReferenceEqualityComparer.Instance);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			if (ignore)
			{
				ignored.Add((collider1, collider2));
			}
			else
			{
				ignored.Remove((collider1, collider2));
			}
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				return;
			}
			ignoredLayers[layer1, layer2] = ignore;
			ignoredLayers[layer2, layer1] = ignore;
		}

		// Forget ignore lists, layer pairs and touching pairs (for PlayerLoop.Reset).
		internal static void Reset()
		{
			ignored.Clear();
			Array.Clear(ignoredLayers);
			touching.Clear();
			lastCenters.Clear();
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			int la = a.gameObject.layer, lb = b.gameObject.layer;
			if (la >= 0 && la < 32 && lb >= 0 && lb < 32 && ignoredLayers[la, lb])
			{
				return true;
			}
			return ignored.Contains((a, b));
		}

		// Enabled colliders on active objects, not destroyed.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
				{
					list.Add(c);
				}
			}
			return list;
		}

		// Once a frame after Update: OnTriggerEnter to both sides of each trigger pair that starts to overlap.
		internal static void Step()
		{
			List<Collider> all = LiveColliders();
			Shape[] shapes = new Shape[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				shapes[i] = all[i].GetShape();
				Vector3 last;
				shapes[i].moved = lastCenters.TryGetValue(all[i], out last) ? shapes[i].c - last : Vector3.zero;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(Pair.Comparer);
			List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!(all[i] is BoxCollider) || !all[i].isTrigger)
				{
					continue;
				}
				for (int j = 0; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (j == i || (j < i && b is BoxCollider && b.isTrigger) || a.gameObject == b.gameObject || Ignored(a, b))
					{
						continue;
					}
					if (Shape.Swept(shapes[i], shapes[j]))
					{
						now.Add((a, b));
						if (!touching.Contains((a, b)))
						{
							enters.Add((a, b));
						}
					}
				}
			}
			touching = now;
			lastCenters.Clear();
			for (int i = 0; i < all.Count; i++)
			{
				lastCenters[all[i]] = shapes[i].c;
			}
			ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
			foreach ((Collider a, Collider b) in enters)
			{
				if (a != null && b != null)
				{
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				}
				if (a != null && b != null)
				{
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		sealed class Pair : IEqualityComparer<(Collider, Collider)>
		{
			internal static readonly Pair Comparer = new Pair();

			public bool Equals((Collider, Collider) x, (Collider, Collider) y)
			{
				return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
					|| (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
			}

			public int GetHashCode((Collider, Collider) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
			}
		}
	}

	// A collider's volume in the world: a box turned only about y (half extents hx, hy, hz), or
	// for a CharacterController an upright cylinder (round, radius hx = hz, half height hy).
	internal struct Shape
	{
		public Vector3 c;
		public float hx, hy, hz, cos, sin;
		public bool round;
		public Vector3 moved;	// how far the centre went since the last physics step

		public float ex { get { return round ? hx : Math.Abs(cos) * hx + Math.Abs(sin) * hz; } }
		public float ez { get { return round ? hz : Math.Abs(sin) * hx + Math.Abs(cos) * hz; } }
		public float top { get { return c.y + hy; } }
		public float bottom { get { return c.y - hy; } }

		public static Shape Box(Vector3 center, Vector3 half, float yaw)
		{
			double a = yaw * Math.PI / 180.0;
			return new Shape { c = center, hx = Math.Abs(half.x), hy = Math.Abs(half.y), hz = Math.Abs(half.z), cos = (float)Math.Cos(a), sin = (float)Math.Sin(a) };
		}

		// World x/z into the box's own axes, relative to its centre.
		public void ToLocal(float x, float z, out float lx, out float lz)
		{
			float dx = x - c.x, dz = z - c.z;
			lx = dx * cos - dz * sin;
			lz = dx * sin + dz * cos;
		}

		public void ToWorld(float lx, float lz, out float x, out float z)
		{
			x = c.x + lx * cos + lz * sin;
			z = c.z - lx * sin + lz * cos;
		}

		public bool Contains(float x, float z)
		{
			float lx, lz;
			ToLocal(x, z, out lx, out lz);
			return Math.Abs(lx) <= hx && Math.Abs(lz) <= hz;
		}

		// Squared distance from the point to the box footprint, and the nearest footprint point (local).
		public float Distance2(float x, float z, out float lx, out float lz, out float kx, out float kz)
		{
			ToLocal(x, z, out lx, out lz);
			kx = Math.Clamp(lx, -hx, hx);
			kz = Math.Clamp(lz, -hz, hz);
			return (lx - kx) * (lx - kx) + (lz - kz) * (lz - kz);
		}

		// Do a (shifted by offset) and b overlap?
		public static bool Overlap(Shape a, Vector3 offset, Shape b)
		{
			a.c += offset;
			if (Math.Abs(a.c.y - b.c.y) >= a.hy + b.hy)
			{
				return false;
			}
			if (a.round && b.round)
			{
				float dx = a.c.x - b.c.x, dz = a.c.z - b.c.z;
				return dx * dx + dz * dz < (a.hx + b.hx) * (a.hx + b.hx);
			}
			if (a.round || b.round)
			{
				Shape box = a.round ? b : a, cyl = a.round ? a : b;
				float lx, lz, kx, kz;
				return box.Distance2(cyl.c.x, cyl.c.z, out lx, out lz, out kx, out kz) < cyl.hx * cyl.hx;
			}
			return Math.Abs(a.c.x - b.c.x) < a.ex + b.ex && Math.Abs(a.c.z - b.c.z) < a.ez + b.ez;
		}

		// Overlap at any point of the straight moves both made since the last step (small moves only;
		// a jump of more than 30 units is a placement, checked where it ends).
		public static bool Swept(Shape a, Shape b)
		{
			Vector3 m = a.moved - b.moved;
			float len = m.magnitude;
			if (len < 1e-4f || len > 30f)
			{
				return Overlap(a, Vector3.zero, b);
			}
			if (Math.Abs(a.c.x - m.x * 0.5f - b.c.x) >= a.ex + b.ex + Math.Abs(m.x) * 0.5f
				|| Math.Abs(a.c.y - m.y * 0.5f - b.c.y) >= a.hy + b.hy + Math.Abs(m.y) * 0.5f
				|| Math.Abs(a.c.z - m.z * 0.5f - b.c.z) >= a.ez + b.ez + Math.Abs(m.z) * 0.5f)
			{
				return false;
			}
			int n = Math.Min(60, (int)Math.Ceiling(len / 0.25f));
			for (int i = n; i >= 0; i--)
			{
				if (Overlap(a, m * (-(float)i / n), b))
				{
					return true;
				}
			}
			return false;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int nextLayer = 8;

		// Builtin names keep Unity's numbers; any other name gets the next free layer from 8 on its first use.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int layer;
			if (!layers.TryGetValue(layerName, out layer))
			{
				if (nextLayer > 31)
				{
					return -1;
				}
				layer = nextLayer++;
				layers[layerName] = layer;
			}
			return layer;
		}
	}
}
