using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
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

	// failingServer: the game's requests go through FailingServer from the first frame on.
	public Game(bool keepPrefs = false, bool failingServer = false)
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
		if (failingServer)
		{
			FailingServer.Use();
		}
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

/// <summary>
/// In front of the game-server stand-in: a request for an action or file named in Failing is answered
/// 503, so the game sees an error; the others are passed on.
/// </summary>
public sealed class FailingServer : IDisposable
{
	public const string Address = "localhost:60044";
	static readonly HttpClient Client = new HttpClient();
	readonly HttpListener listener = new HttpListener();
	public readonly HashSet<string> Failing;

	public FailingServer(params string[] failing)
	{
		Failing = new HashSet<string>(failing);
		listener.Prefixes.Add("http://" + Address + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// Points the running game's requests here.
	public static void Use()
	{
		MotoGameManager.Instance.ServerURL = Address;
		PlayerInfoManager.Instance.ServerUrl = "http://" + Address + "/Handler.ashx?action=";
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				HttpListenerRequest request = context.Request;
				if (Failing.Contains(request.QueryString["action"] ?? Path.GetFileName(request.Url.AbsolutePath)))
				{
					context.Response.StatusCode = 503;
					context.Response.Close();
					continue;
				}
				HttpRequestMessage passed = new HttpRequestMessage(new HttpMethod(request.HttpMethod), "http://localhost:60043" + request.Url.PathAndQuery);
				if (request.HasEntityBody)
				{
					passed.Content = new StreamContent(request.InputStream);
				}
				using (HttpResponseMessage answer = Client.Send(passed))
				{
					byte[] body = answer.Content.ReadAsByteArrayAsync().Result;
					context.Response.StatusCode = (int)answer.StatusCode;
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
		}
		catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
		{
			// closed
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
