// Stands in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject) and the game's Android activity: tips, dialogs answered on the console, network state and China Mobile MM billing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// How an MM payment ends; the stand-in never pays. Only test code may put in one that does.
	public interface IMmBilling
	{
		bool Pay(string paycode);
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public static IMmBilling Billing { get; set; } = new Unpaid();

		public virtual void Call(string methodName, params object[] args)
		{
			PlayerLoop.Out.WriteLine("[java] no method " + className + "." + methodName);
		}

		public void Dispose()
		{
		}

		// The console's "answer TEXT" for the most recent open dialog; false when none is open.
		internal static bool Answer(string text)
		{
			return StandInActivity.Current.Answer(text);
		}

		// Close every dialog and forget the handle (for PlayerLoop.Reset).
		internal static void Reset()
		{
			StandInActivity.Current.Reset();
		}

		sealed class Unpaid : IMmBilling
		{
			public bool Pay(string paycode)
			{
				return false;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && StandInActivity.Current is T)
			{
				return (T)(object)StandInActivity.Current;
			}
			PlayerLoop.Out.WriteLine("[java] no field " + className + "." + fieldName);
			return default(T);
		}
	}

	// The game's Java activity. Callbacks reach the handle object the next frame, like UnitySendMessage.
	sealed class StandInActivity : AndroidJavaObject
	{
		internal static readonly StandInActivity Current = new StandInActivity();

		sealed class Dialog
		{
			public bool input;
			public string functionback, sure, cancel, result;
		}

		readonly List<Dialog> open = new List<Dialog>();
		string handleName = string.Empty;

		StandInActivity() : base("com.unity3d.player.UnityPlayerActivity")
		{
		}

		public override void Call(string methodName, params object[] args)
		{
			string[] a = Array.ConvertAll(args ?? new object[0], o => Convert.ToString(o));
			switch (methodName + "/" + a.Length)
			{
				case "setHandleName/1":
					handleName = a[0];
					break;
				case "ShowTips/1":
					PlayerLoop.Out.WriteLine("[tips] " + a[0]);
					break;
				case "showDialog/3":
					PlayerLoop.Out.WriteLine("[dialog] " + a[0] + " | " + a[1] + " | " + a[2]);
					break;
				case "showDialog/6":
					PlayerLoop.Out.WriteLine("[dialog] " + a[0] + " | " + a[1] + " | " + a[3] + " / " + a[4]);
					open.Add(new Dialog { functionback = a[2], sure = a[3], cancel = a[4], result = a[5] });
					break;
				case "showInputDialog/6":
					PlayerLoop.Out.WriteLine("[input] " + a[0] + " | " + a[1] + " | " + a[2]);
					open.Add(new Dialog { input = true, functionback = a[3], sure = a[4], cancel = a[5] });
					break;
				case "UpdateNetWorkState/0":
					break;
				case "GetNetworkState/0":
					Send("NetOn", "true");
					break;
				case "SetNetWorkState/0":
					PlayerLoop.Out.WriteLine("[network settings]");
					break;
				case "MmIAPPay/4":
					Pay(a[0], a[2], a[3]);
					break;
				case "MmIAPPay/3":
					Pay(a[0], a[1], a[2]);
					break;
				default:
					base.Call(methodName, args);
					break;
			}
		}

		void Pay(string paycode, string resultfunction, string result)
		{
			PlayerLoop.Out.WriteLine("[pay] " + paycode);
			IMmBilling billing = Billing;
			Send(resultfunction, billing != null && billing.Pay(paycode) ? result : "cancel");
		}

		internal void Reset()
		{
			open.Clear();
			handleName = string.Empty;
		}

		internal bool Answer(string text)
		{
			if (open.Count == 0)
			{
				return false;
			}
			Dialog d = open[open.Count - 1];
			open.RemoveAt(open.Count - 1);
			if (d.input)
			{
				Send(d.functionback, text == "cancel" || text == d.cancel ? "cancel" : text);
			}
			else
			{
				Send(d.functionback, text == d.sure ? d.result : "cancel");
			}
			return true;
		}

		void Send(string method, string value)
		{
			string target = handleName;
			PlayerLoop.Post(() =>
			{
				GameObject go = GameObject.Find(target);
				if (go != null)
				{
					go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
				}
			});
		}
	}
}
