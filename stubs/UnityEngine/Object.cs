// Stands in for Unity's UnityEngine.Object: names, Instantiate, Destroy, Find, and "a destroyed object equals null".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name ?? ""; }
			set { m_Name = value; }
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

		public static implicit operator bool(Object exists) => Alive(exists);
		public static bool operator ==(Object x, Object y) => Alive(x) && Alive(y) ? ReferenceEquals(x, y) : Alive(x) == Alive(y);
		public static bool operator !=(Object x, Object y) => !(x == y);

		// A GameObject (or a component's, with all its children) is deep-copied into the scene and
		// wakes up inside this call; other objects are copied field by field.
		public static Object Instantiate(Object original) => Clone(original);

		static Object Clone(Object original)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = Prefab.Clone(source);
			return component == null ? clone : clone.m_Components[source.m_Components.IndexOf(component)];
		}

		// Destroyed at the end of the frame (the first frame end t seconds from now).
		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
				PlayerLoop.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
				PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		// Components (or GameObjects) of active scene objects.
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.Hierarchy(true))
			{
				if (type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.m_Components.FindAll(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}
	}
}
