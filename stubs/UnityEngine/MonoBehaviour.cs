// Stands in for Unity's MonoBehaviour: script messages found by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;		// Awake has run
		internal bool m_Started;	// Start has run
		internal bool m_OnEnabled;	// OnEnable has run, and OnDisable not since

		public static void print(object message) => Debug.Log(message);

		// Runs the routine to its first yield now; the frame loop carries it on.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			PlayerLoop.s_Coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines() => PlayerLoop.s_Coroutines.FindAll(c => c.m_Owner == this).ForEach(c => c.Stop());

		public void Invoke(string methodName, float time) => PlayerLoop.s_Invokes.Add((this, methodName, Time.timeAsDouble + time));
		public void CancelInvoke() => PlayerLoop.s_Invokes.RemoveAll(i => i.owner == this);

		// Awake the first time, then OnEnable when enabled.
		internal void Wake()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				CallMessage("Awake", null, false);
			}
			if (m_Enabled && !m_OnEnabled && !m_Destroyed && m_GameObject.activeInHierarchy)
			{
				m_OnEnabled = true;
				CallMessage("OnEnable", null, false);
			}
		}

		internal void Sleep()
		{
			if (m_OnEnabled)
			{
				m_OnEnabled = false;
				CallMessage("OnDisable", null, false);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name (taking at most one value) that the most derived script class
		// having any declares, public or not: a `new` Start hides the base class's, as in Unity.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			found = new MethodInfo[0];
			for (Type t = type; t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
			{
				found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
			}
			return s_Methods[(type, name)] = found;
		}

		internal bool HasMethod(string name) => Methods(GetType(), name).Length > 0;

		// Calls the named method as a Unity message; false when this script has none. A method without
		// parameters takes a message with a value; one returning IEnumerator runs as a coroutine.
		internal bool CallMessage(string name, object value, bool hasValue)
		{
			MethodInfo[] methods = Methods(GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo pick = hasValue ? Array.Find(methods, m => Takes(m, value)) : null;
			object[] args = pick != null ? new[] { value } : null;
			pick = pick ?? Array.Find(methods, m => m.GetParameters().Length == 0);
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + GetType().Name + ": wrong parameters");
				return true;
			}
			try
			{
				if (pick.Invoke(this, args) is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.LogException(e.InnerException ?? e);
			}
			return true;
		}

		static bool Takes(MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			return p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value));
		}
	}
}
