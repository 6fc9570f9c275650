// Stands in for Unity's prefab assets: reads Resources/**/NAME.prefab (XML: nested <GameObject>
// elements, any other element a component, attributes the values of members) into a template
// object that never runs, and deep-copies a template or a scene object for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace UnityEngine
{
	internal static class Prefab
	{
		// A "/Name" reference, looked up in the scene at each Instantiate (index: the array or list element).
		sealed class SceneRef
		{
			public Component component;
			public MemberInfo member;
			public int index;
			public string path;
			public Type type;
		}

		static readonly ConditionalWeakTable<GameObject, List<SceneRef>> s_SceneRefs = new ConditionalWeakTable<GameObject, List<SceneRef>>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Load(string file, string path, Action<GameObject> loaded)
		{
			List<KeyValuePair<Component, XElement>> components = new List<KeyValuePair<Component, XElement>>();
			GameObject root = Build(XDocument.Load(file).Root, null, path, components);
			loaded(root);	// before its references to other prefabs are loaded
			List<SceneRef> refs = new List<SceneRef>();
			foreach (KeyValuePair<Component, XElement> p in components)
				foreach (XAttribute a in p.Value.Attributes())
					SetMember(root, p.Key, a.Name.LocalName, a.Value, path, refs);
			s_SceneRefs.Add(root, refs);
			return root;
		}

		static GameObject Build(XElement xml, GameObject parent, string path, List<KeyValuePair<Component, XElement>> components)
		{
			GameObject go = new GameObject((string)xml.Attribute("name") ?? "GameObject", false);
			go.transform.SetParent(parent?.transform, false);
			foreach (XAttribute a in xml.Attributes())
			{
				string v = a.Value.Trim();
				switch (a.Name.LocalName)
				{
					case "name": break;
					case "active": go.m_ActiveSelf = Bool(v); break;
					case "layer": go.layer = LayerMask.NameToLayer(v); break;
					case "localPosition": go.transform.m_LocalPosition = Vector(v); break;
					case "localEulerAngles": go.transform.m_LocalRotation = Quaternion.Euler(Vector(v)); break;
					case "localScale": go.transform.m_LocalScale = Vector(v); break;
					default: Warn(path, "GameObject has no " + a.Name.LocalName); break;
				}
			}
			foreach (XElement child in xml.Elements())
			{
				Type type = child.Name.LocalName == "GameObject" ? null : ComponentType(child.Name.LocalName);
				if (child.Name.LocalName == "GameObject")
					Build(child, go, path, components);
				else if (type == null)
					Warn(path, "no component " + child.Name.LocalName);
				else
					components.Add(new KeyValuePair<Component, XElement>(go.AddComponentRaw(type), child));
			}
			return go;
		}

		// In UnityEngine, Assembly-CSharp-firstpass or Assembly-CSharp.
		static Type ComponentType(string name)
		{
			if (!s_Types.TryGetValue(name, out Type found))
			{
				found = new[] { "UnityEngine", "Assembly-CSharp-firstpass", "Assembly-CSharp" }
					.SelectMany(a => { try { return Assembly.Load(a).GetTypes(); } catch (Exception) { return new Type[0]; } })
					.FirstOrDefault(t => t.Name == name && (t.Namespace == null || t.Namespace == "UnityEngine") && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
				s_Types[name] = found;
			}
			return found;
		}

		// A field (of any access, inherited too) or a public settable property, from the attribute's text.
		static void SetMember(GameObject root, Component c, string name, string text, string path, List<SceneRef> refs)
		{
			string what = c.GetType().Name + "." + name;
			MemberInfo member = null;
			for (Type t = c.GetType(); t != null && member == null; t = t.BaseType)
				member = t.GetField(name, Declared);
			if (member == null && c.GetType().GetProperty(name) is PropertyInfo p && p.GetSetMethod() != null)
				member = p;
			if (member == null)
			{
				Warn(path, "no member " + what);
				return;
			}
			Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			try
			{
				if (element == null)
				{
					Set(c, member, Parse(root, text, type, path, what));
					if (text.Trim().StartsWith("/"))
						refs.Add(new SceneRef { component = c, member = member, index = -1, path = text.Trim(), type = type });
					return;
				}
				// Arrays and lists: comma-separated (Vector3s by ';').
				string[] parts = text.Trim().Length == 0 ? new string[0] : text.Split(element == typeof(Vector3) ? ';' : ',').Select(s => s.Trim()).ToArray();
				IList list = type.IsArray ? Array.CreateInstance(element, parts.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < parts.Length; i++)
				{
					object v = Parse(root, parts[i], element, path, what);
					if (type.IsArray)
						list[i] = v;
					else
						list.Add(v);
					if (parts[i].StartsWith("/"))
						refs.Add(new SceneRef { component = c, member = member, index = i, path = parts[i], type = element });
				}
				Set(c, member, list);
			}
			catch (Exception e)
			{
				Warn(path, "can't set " + what + " to " + text + ": " + (e.InnerException ?? e).Message);
			}
		}

		static void Set(Component c, MemberInfo member, object value)
		{
			if (member is FieldInfo f)
				f.SetValue(c, value);
			else
				((PropertyInfo)member).SetValue(c, value);
		}

		static object Parse(GameObject root, string text, Type type, string path, string what)
		{
			string s = text.Trim();
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(root, s, type, path, what);
			if (type == typeof(string))
				return text;
			if (type.IsEnum)
				return Enum.Parse(type, s, true);
			if (type == typeof(bool))
				return Bool(s);
			if (type == typeof(Vector3))
				return Vector(s);
			return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}

		// "." the root, "A/B" a path below it, "Name" the first of that name (root included), "/Name" a
		// scene object (looked up at Instantiate), "@Dir/Name" another asset (assets other than
		// objects and components need no '@').
		static object Reference(GameObject root, string s, Type type, string path, string what)
		{
			if (s.Length == 0 || s.StartsWith("/"))
				return null;
			bool asset = !(type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type));
			object value;
			if (s.StartsWith("@") || asset)
			{
				Object a = Resources.Load(s.TrimStart('@'), asset ? type : typeof(GameObject));
				value = a is GameObject go ? Convert(go, type) : a;
			}
			else
				value = Convert(s == "." ? root : s.Contains("/") ? root.transform.Find(s)?.m_GameObject : Named(root, s), type);
			if (value == null)
				Warn(path, what + ": nothing found for " + s);
			return value;
		}

		static GameObject Named(GameObject go, string name)
		{
			if (go.name == name)
				return go;
			return go.transform.m_Children.Select(t => Named(t.m_GameObject, name)).FirstOrDefault(found => found != null);
		}

		// The object itself, or its component of that type (its transform for Transform).
		static object Convert(GameObject go, Type type) => go == null ? null : type.IsInstanceOfType(go) ? go : (object)go.GetComponent(type);

		static bool Bool(string s) => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);

		static Vector3 Vector(string s)
		{
			float[] f = s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(f.Length > 0 ? f[0] : 0f, f.Length > 1 ? f[1] : 0f, f.Length > 2 ? f[2] : 0f);
		}

		static void Warn(string path, string message) => Debug.LogWarning("prefab " + path + ": " + message);

		// ---- Instantiate ----

		// A deep copy in the scene: every field of every component copied, references into the
		// original turned to the copy's, "/Name" references looked up now; then Awake and OnEnable.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(original, map);
			clone.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields((Component)p.Key, (Component)p.Value, map);
			GameObject template = original;
			while (template.transform.m_Parent != null)
				template = template.transform.m_Parent.m_GameObject;
			if (!original.m_InScene && s_SceneRefs.TryGetValue(template, out List<SceneRef> refs))
			{
				foreach (SceneRef r in refs.Where(r => map.ContainsKey(r.component)))
					SetSceneRef((Component)map[r.component], r);
			}
			Enter(clone);
			clone.Changed(false);
			return clone;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false) { m_ActiveSelf = source.m_ActiveSelf, layer = source.layer, tag = source.tag };
			Transform from = source.transform, to = go.transform;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.m_Components.Where(c => !(c is Transform) && !c.m_Destroyed))
			{
				Component copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.m_Children)
			{
				Transform copy = CopyTree(child.m_GameObject, map).transform;
				copy.m_Parent = to;
				to.m_Children.Add(copy);
			}
			return go;
		}

		// The stand-in's own bookkeeping (in Object, Component, Behaviour, MonoBehaviour) starts
		// afresh; delegates and events are left out.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)to).m_Enabled = b.m_Enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)))
					f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Objects of the original become the copy's; arrays and lists are new ones holding the same
		// (or the copy's) elements; other plain objects of the game and the stand-ins are copied one
		// level deep, so clones share no UserData.
		static object Copy(object value, Dictionary<Object, Object> map)
		{
			Type type = value?.GetType();
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value == null || type.IsValueType || value is string || value is Delegate || value is MemberInfo)
				return value;
			if (value is Array array)
			{
				array = (Array)array.Clone();
				for (int i = 0; array.Rank == 1 && i < array.Length; i++)
					if (array.GetValue(i) is Object element)
						array.SetValue(Copy(element, map), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(item is Object ? Copy(item, map) : item);
				return list;
			}
			string assembly = type.Assembly.GetName().Name;
			return assembly == "Assembly-CSharp" || assembly == "Assembly-CSharp-firstpass" || assembly == "UnityEngine" ? s_MemberwiseClone.Invoke(value, null) : value;
		}

		static void SetSceneRef(Component c, SceneRef r)
		{
			object value = Convert(GameObject.Find(r.path), r.type);
			if (value == null)
				Debug.LogWarning("Instantiate " + c.name + ": no active scene object " + r.path + " for " + c.GetType().Name + "." + r.member.Name);
			if (r.index < 0)
				Set(c, r.member, value);
			else if ((r.member is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)r.member).GetValue(c)) is IList list && r.index < list.Count)
				list[r.index] = value;
		}

		// Into the scene, its behaviours into the frame loop.
		static void Enter(GameObject go)
		{
			PlayerLoop.AddToScene(go);
			go.m_Components.OfType<MonoBehaviour>().ToList().ForEach(PlayerLoop.AddBehaviour);
			go.transform.m_Children.ForEach(t => Enter(t.m_GameObject));
		}
	}
}
