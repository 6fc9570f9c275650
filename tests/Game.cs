using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One fresh run of the game, as Player/ starts it, behind the licence check, driven by console lines.
/// </summary>
public sealed class Game : IDisposable
{
	// A billing that pays, for the paid paths: only tests set it.
	public sealed class Paying : IMmBilling
	{
		public bool Pay(string paycode)
		{
			return true;
		}
	}

	static readonly IMmBilling Unpaid = AndroidJavaObject.Billing;
	readonly StringWriter output = new StringWriter();

	public Game(bool keepPrefs = false)
	{
		GameServer.Server.Start(60043);
		PlayerLoop.Reset();
		if (!keepPrefs)
		{
			PlayerPrefs.DeleteAll();
		}
		// What a new process starts with.
		AndroidJavaObject.Billing = Unpaid;
		MotoMap.HasShowCharge = false;
		Room.HasShowCharge = false;
		Room.ShowRoomMessage = false;
		Room.RoundPoindCondition = 0;
		MainMenu.IsChangeAcount = false;
		CommonManager.loginSuccess = false;
		SingleMotoSelect.CurrentSelectID = 0;
		NetMotoSelect.CurrentSelectID = 0;
		MotoSetting.BGM = MotoSetting.SoundEffect = MotoSetting.Shave = true;
		MotoSetting.GameView = MotoSetting.GameQuality = MotoSetting.GameControl = true;
		PlayerLoop.Out = output;
		GameObject manager = MainScene.Build();
		UnityEngine.Object.DestroyImmediate(manager.GetComponent<LicenseCheck>());
		PlayerLoop.Execute("wait 1");
	}

	public string Output
	{
		get { return output.ToString(); }
	}

	public string Do(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines)
		{
			PlayerLoop.Execute(line);
		}
		return output.ToString().Substring(start);
	}

	public static T Get<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<T>();
	}

	// A label's text.
	public static string Text(string name)
	{
		return Get<UILabel>(name).text;
	}

	public void Login()
	{
		Do("click Bt_Net", "click Bt_QuickLogin");
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		PlayerLoop.Out = Console.Out;
	}
}
