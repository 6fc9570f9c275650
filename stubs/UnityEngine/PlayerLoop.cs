// Stands in for Unity's player loop and the phone it runs on: the frame loop, and the console that
// is the touch screen, keys, tilt sensor and text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> s_Objects = new List<GameObject>();	// the scene's, in order of creation
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, double due)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<Action> s_Posted = new List<Action>();
		static readonly List<(Object obj, double due)> s_ToDestroy = new List<(Object, double)>();
		internal static bool InFrame, InEndOfFrame;

		internal static void Print(string line) => Out.WriteLine(line);

		// A script's exception is printed, like in Unity's console, and the game goes on.
		internal static void LogException(Exception e)
		{
			string at = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
			Print("[error] " + e.GetType().Name + ": " + Debug.OneLine(e.Message) + at);
		}

		internal static void Post(Action a) => s_Posted.Add(a);

		internal static void AddToScene(GameObject go)
		{
			go.m_InScene = true;
			s_Objects.Add(go);
		}

		internal static void AddBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);

		// The scene's objects, parents before children, root objects in order of creation.
		internal static IEnumerable<GameObject> Hierarchy(bool activeOnly)
		{
			Stack<GameObject> todo = new Stack<GameObject>(s_Objects.Where(go => go.transform.m_Parent == null).Reverse());
			while (todo.Count > 0)
			{
				GameObject go = todo.Pop();
				if (go.m_Destroyed || (activeOnly && !go.activeInHierarchy))
					continue;
				yield return go;
				for (int i = go.transform.m_Children.Count - 1; i >= 0; i--)
					todo.Push(go.transform.m_Children[i].m_GameObject);
			}
		}

		// One frame: posted actions, Start, Update, physics, coroutines, Invoke, LateUpdate, OnGUI,
		// end-of-frame coroutines, Destroy; then time moves on by 1/30 s.
		public static void Frame()
		{
			InFrame = true;
			try
			{
				Input.NewFrame();
				Action[] posted = s_Posted.ToArray();
				s_Posted.Clear();
				foreach (Action a in posted)
					Guard(a);
				for (int round = 0; round < 10 && s_Behaviours.Exists(Unstarted); round++)
				{
					foreach (MonoBehaviour mb in s_Behaviours.FindAll(Unstarted))
					{
						if (Unstarted(mb))
						{
							mb.m_Started = true;
							mb.CallMessage("Start", null, false);
						}
					}
				}
				Call("Update");
				Guard(Physics.Step);
				foreach (Coroutine c in s_Coroutines.FindAll(c => c.Ready && !c.m_Done))
					c.Step();
				foreach (var i in s_Invokes.FindAll(i => i.due <= Time.timeAsDouble + 1e-6).Where(i => s_Invokes.Remove(i) && !i.owner.m_Destroyed))
					if (!i.owner.CallMessage(i.method, null, false))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				Call("LateUpdate");
				Call("OnGUI");
				InEndOfFrame = true;
				foreach (Coroutine c in s_Coroutines.FindAll(c => c.m_Wait is WaitForEndOfFrame && c.m_ReadyFrame <= Time.frameCount))
					c.Step();
				// What OnDestroy destroys goes too.
				for (int round = 0; round < 100 && s_ToDestroy.Exists(Due); round++)
				{
					var due = s_ToDestroy.FindAll(Due);
					s_ToDestroy.RemoveAll(Due);
					foreach (var d in due.FindAll(d => Object.Alive(d.obj)))
						DestroyNow(d.obj);
				}
			}
			finally
			{
				InFrame = InEndOfFrame = false;
				Time.Advance();
			}
		}

		static bool CanRun(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
		static bool Unstarted(MonoBehaviour mb) => !mb.m_Started && CanRun(mb);
		static bool Due((Object obj, double due) d) => d.due <= Time.timeAsDouble + 1e-6;

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.FindAll(mb => mb.HasMethod(message)))
				if (mb.m_Started && CanRun(mb))
					mb.CallMessage(message, null, false);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void DestroyLater(Object obj, float t) => s_ToDestroy.Add((obj, Time.timeAsDouble + Math.Max(0f, t)));

		// OnDisable, then OnDestroy (for those that woke); from then on it equals null.
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					GameObject.SetAwake(go, false);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				Remove(go);
				go.transform.m_Parent = null;
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				Gone(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
				obj.m_Destroyed = true;
		}

		static void Remove(GameObject go)
		{
			Array.ForEach(go.m_Components.ToArray(), Gone);
			Array.ForEach(go.transform.m_Children.ToArray(), t => Remove(t.m_GameObject));
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void Gone(Component c)
		{
			if (c is MonoBehaviour mb && !mb.m_Destroyed)
			{
				mb.StopAllCoroutines();
				mb.Sleep();
				if (mb.m_Awoken)
					mb.CallMessage("OnDestroy", null, false);
				mb.CancelInvoke();
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// Every scene object gone at once, without messages; queues, time, input, random and loaded assets start afresh.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Components.ForEach(c => c.m_Destroyed = true);
				go.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Posted.Clear();
			s_ToDestroy.Clear();
			QuitRequested = InFrame = InEndOfFrame = false;
			Input.Clear();
			Time.Restart();
			Random.Restart();
			Resources.Restart();
			GUI.PendingClick = null;
			Physics.Reset();
			AndroidJavaObject.Reset();
		}

		// ---- The console ----

		// The game boots (frames as after a command), then each line runs until quit or the input ends.
		public static void Run(TextReader input)
		{
			RunFrames(2);
			string line;
			while (!QuitRequested && (line = input.ReadLine()) != null)
				Execute(line);
			Application.Quit();
		}

		// One command; then at least two frames, and more while something other than time is awaited.
		public static void Execute(string line)
		{
			line = (line ?? "").Trim();
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			float[] n = Numbers(rest);
			int frames = 2;
			switch (command)
			{
				case "":
					return;
				case "click":
					Touch(rest, go => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver));
					break;
				case "press":
					Touch(rest, go => go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver));
					break;
				case "release":
					ToObject(rest, go => go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver));
					break;
				case "type":
					string name = rest.Split(' ')[0], text = rest.Substring(name.Length).TrimStart();
					ToObject(name, go => go.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver));
					break;
				case "key" when Enum.TryParse(rest, true, out KeyCode key):
					Post(() => Input.PressKey(key));
					break;
				case "drag" when n != null && n.Length == 4:
					Post(() => Input.Drag(n[0], n[1], n[2], n[3]));
					frames = 3;
					break;
				case "tilt" when n != null && n.Length == 1:
					Post(() => Input.acceleration = new Vector3(n[0], 0f, 0f));
					break;
				case "gui":
					Post(() => GUI.PendingClick = rest);
					break;
				case "answer":
					Post(() =>
					{
						if (!AndroidJavaObject.Answer(rest))
							Print("no dialog to answer");
					});
					break;
				case "wait" when n != null && n.Length == 1:
					frames = (int)Math.Round(n[0] * 30f);
					break;
				case "show":
					Show();
					return;
				case "quit":
					Application.Quit();
					return;
				default:
					Print("unknown command: " + line);
					return;
			}
			RunFrames(frames);
		}

		// The frames asked for, then more while busy: 600 in all at most (unless more were asked for).
		static void RunFrames(int frames)
		{
			for (int i = 0; i < Math.Max(frames, 600) && !QuitRequested && (i < frames || Busy()); i++)
				Frame();
		}

		// A coroutine waiting on something other than time, a script still to start, input to come?
		static bool Busy() => s_Posted.Count > 0 || Input.PendingFrames > 0 || s_Behaviours.Exists(Unstarted)
			|| s_Coroutines.Exists(c => c.Busy && c.m_Owner.m_GameObject.activeInHierarchy);

		static void ToObject(string name, Action<GameObject> action)
		{
			Post(() =>
			{
				GameObject go = GameObject.Find(name);
				if (go == null)
					Print("no active object " + name);
				else
					action(go);
			});
		}

		// A finger can't touch an object whose collider is switched off (NGUI touches through colliders).
		static void Touch(string name, Action<GameObject> action)
		{
			ToObject(name, go =>
			{
				Collider c = go.GetComponent<Collider>();
				if (c != null && !c.enabled)
					Print(name + " can't be touched: its collider is off");
				else
					action(go);
			});
		}

		static float[] Numbers(string s)
		{
			string[] parts = s.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]))
					return null;
			}
			return n;
		}

		static readonly string[] Shown = { "text", "spriteName", "sliderValue", "isChecked" };

		// A line for each active object showing something: its path, its labels' texts, sprites'
		// names, sliders' values, boxes' ticks, and whether its BoxCollider is on.
		static void Show()
		{
			foreach (GameObject go in Hierarchy(true))
			{
				StringBuilder line = new StringBuilder();
				foreach (Component c in go.m_Components)
				{
					if (c is Behaviour b && !b.enabled)
						continue;
					foreach (string member in Shown)
					{
						MemberInfo m = (MemberInfo)c.GetType().GetField(member) ?? c.GetType().GetProperty(member);
						object value = m is FieldInfo f ? f.GetValue(c) : m is PropertyInfo p ? p.GetValue(c) : null;
						if (m != null)
							line.Append(' ').Append(member).Append('=').Append(value is string s ? "\"" + Debug.OneLine(s) + "\"" : Convert.ToString(value, CultureInfo.InvariantCulture));
					}
					if (c is BoxCollider box)
						line.Append(box.enabled ? " box=on" : " box=off");
				}
				if (line.Length > 0)
					Print(Path(go) + line);
			}
		}

		static string Path(GameObject go) => go.transform.m_Parent == null ? go.name : Path(go.transform.m_Parent.m_GameObject) + "/" + go.name;
	}
}
