// Stands in for Unity's GameObject: components, activation (Awake, OnEnable, OnDisable), messages and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;	// false for a prefab's template, which never runs

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { m_GameObject = this };
			m_Components.Add(transform);
			if (inScene)
				PlayerLoop.AddToScene(this);
		}

		public Transform transform { get; }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf || !t.m_GameObject.m_InScene)
						return false;
				return !m_Destroyed;
			}
		}

		// Unity 4's old property: reads as activeInHierarchy, sets like SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Changed(was);
		}

		// After activeSelf or the parent changed: wakes or puts to sleep what became active or inactive.
		internal void Changed(bool wasActive)
		{
			if (wasActive != activeInHierarchy)
				SetAwake(this, !wasActive);
		}

		// Awake (the first time) and OnEnable, behaviour by behaviour, parents before children; or
		// OnDisable, and their coroutines stop.
		internal static void SetAwake(GameObject go, bool awake)
		{
			foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
			{
				if (!awake)
				{
					mb.StopAllCoroutines();
					mb.Sleep();
				}
				else if (go.activeInHierarchy)
					mb.Wake();
			}
			foreach (Transform child in go.transform.m_Children.FindAll(t => t.m_GameObject.m_ActiveSelf))
				SetAwake(child.m_GameObject, awake);
		}

		public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
		public Component GetComponent(Type type) => m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));
		// This object's and, depth first, its children's; inactive objects are left out.
		public T[] GetComponentsInChildren<T>() where T : Component => Collect(this, new List<T>()).ToArray();

		static List<T> Collect<T>(GameObject go, List<T> list) where T : Component
		{
			if (go.activeInHierarchy)
			{
				list.AddRange(go.m_Components.OfType<T>().Where(c => !c.m_Destroyed));
				go.transform.m_Children.ForEach(t => Collect(t.m_GameObject, list));
			}
			return list;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// A required component is added first; a behaviour on an active object wakes at once.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = AddComponentRaw(componentType);
			if (c is MonoBehaviour mb && m_InScene)
			{
				PlayerLoop.AddBehaviour(mb);
				if (activeInHierarchy)
					mb.Wake();
			}
			return c;
		}

		internal Component AddComponentRaw(Type componentType)
		{
			if (componentType == typeof(Transform) || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
				throw new ArgumentException("Can't add a component of type " + componentType.Name);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();

		public void SendMessage(string methodName) => Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);

		// Every behaviour of an active object that has the method gets it.
		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour mb in activeInHierarchy ? m_Components.OfType<MonoBehaviour>().ToArray() : new MonoBehaviour[0])
				received |= !mb.m_Destroyed && mb.CallMessage(methodName, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// An active object by name, or by path ("A/B", or "/A/B" from a root object).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string[] parts = name.Trim('/').Split('/');
			string below = string.Join("/", parts, 1, parts.Length - 1);
			foreach (GameObject go in PlayerLoop.Hierarchy(true))
			{
				if (go.name != parts[0] || (name[0] == '/' && go.transform.m_Parent != null))
					continue;
				Transform t = go.transform.Find(below);
				if (t != null && t.m_GameObject.activeInHierarchy)
					return t.m_GameObject;
			}
			return null;
		}
	}
}
