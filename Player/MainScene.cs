// The host's part of Unity's player: creates what the game's main scene held, then runs the
// stand-in's frame loop on console input.
using System;
using System.Reflection;
using UnityEngine;

public static class MainScene
{
	public const string ServerURL = "localhost:60043";

	/// <summary>
	/// Builds the scene first, then hands control to the frame loop, which reads its commands from
	/// standard input until that ends.
	/// </summary>
	static void Main()
	{
		Build();
		PlayerLoop.Run(Console.In);
	}

	/// <summary>
	/// Builds the main scene; its objects wake up when this returns. Tests remove LicenseCheck
	/// before the first frame to begin behind the licence check.
	/// </summary>
	public static GameObject Build()
	{
		// The UI root stays inactive until the end of Build. In Unity, components on an inactive
		// object don't run Awake or OnEnable until it becomes active, so nothing starts before its
		// fields are filled in.
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.SetActive(false);
		Camera uiCamera = Child(uiRoot, "Camera").AddComponent<Camera>();
		uiCamera.orthographic = true;
		// Integer division: a screen 720 pixels high gives a size of 360, and 721 also gives 360.
		uiCamera.orthographicSize = Screen.height / 2;
		GameObject loadingCover = Child(uiRoot, "LoadingCover");
		UILabel loadingTips = Child(loadingCover, "LoadingTips").AddComponent<UILabel>();
		// The loading cover and the result-waiting panel start hidden; they and their labels are
		// handed to the RoomUIManager below.
		loadingCover.SetActive(false);
		GameObject resultWaiting = Child(uiRoot, "ResultWaiting");
		UILabel resultWaitingTips = Child(resultWaiting, "ResultWaitingTips").AddComponent<UILabel>();
		resultWaiting.SetActive(false);
		GameObject topLeft = Child(uiRoot, "TopLeft");
		// These two corners, in the UI root's local space, give the little-map viewport its
		// rectangle on the UI camera.
		topLeft.transform.localPosition = new Vector3(200, 200, 0);
		GameObject bottomRight = Child(uiRoot, "BottomRight");
		bottomRight.transform.localPosition = new Vector3(380, 40, 0);

		GameObject mainCamera = new GameObject("Main Camera");
		// In Unity, Camera.main finds the camera by this tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<SmoothFollow>();

		GameObject littleMap = new GameObject("LittleMapCamera");
		Camera littleMapCam = littleMap.AddComponent<Camera>();
		littleMapCam.orthographic = true;
		// The little-map camera starts switched off; the game manager gets it below as
		// LittleMapCam.
		littleMapCam.enabled = false;
		UIViewport viewport = littleMap.AddComponent<UIViewport>();
		viewport.sourceCamera = uiCamera;
		viewport.topLeft = topLeft.transform;
		viewport.bottomRight = bottomRight.transform;

		GameObject go = new GameObject("GameManager");
		// The GameManager object stays inactive while its components are added and wired to each
		// other, for the same reason as the UI root.
		go.SetActive(false);
		MotoGameManager manager = go.AddComponent<MotoGameManager>();
		GameGUIManager gui = go.AddComponent<GameGUIManager>();
		MotoJavaManager java = go.AddComponent<MotoJavaManager>();
		GameAudioControler audio = go.AddComponent<GameAudioControler>();
		PlayerInfoManager info = go.AddComponent<PlayerInfoManager>();
		RoomUIManager room = go.AddComponent<RoomUIManager>();
		LicenseCheck license = go.AddComponent<LicenseCheck>();

		manager.ServerURL = ServerURL;
		manager.GameVersion = 1;
		// Points for ranks 1 to 3 of game types 1 to 3, in the same order as the game server's own
		// table, read at index (type-1)*3+rank-1. For example, type 2, rank 1 gives index 3, which
		// is 800.
		manager.NetResultPoints = new int[] { 300, 200, 100, 800, 500, 300, 3000, 2000, 1000 };
		manager.SinglePropKeys = new string[] { "SinglePropSpeed", "SinglePropBigMissile", "SinglePropSmallMissile", "SinglePropLandMine" };
		// Resources.Load gives null for a missing asset, and "as" also gives null when the asset
		// is not a GameObject.
		manager.Pre_Boom = Resources.Load("Effects/Boom") as GameObject;
		manager.Pre_SmallDaoDan = Resources.Load("Effects/SmallMissile") as GameObject;
		manager.Pre_BigDaoDan = Resources.Load("Effects/BigMissile") as GameObject;
		manager.Pre_LandMine = Resources.Load("Effects/LandMine") as GameObject;
		manager.LittleMapCam = littleMapCam;
		manager.mGameAudioControler = audio;
		manager.mMotoJavaManager = java;
		manager.MotoPlayerInfoManager = info;

		gui.GUIParent = uiRoot.transform;
		// Reflection reaches fields that may not be public. Type.GetField returns null for a name
		// it doesn't find, so a misspelt or renamed field makes Build throw here.
		Set(gui, "mMotoJavaManager", java);
		Set(gui, "mMotoGameManager", manager);
		Set(java, "mGameGUIManager", gui);
		Set(java, "mMotoGameManager", manager);

		audio.BackGroundSource = go.AddComponent<AudioSource>();
		audio.CountDownSource = go.AddComponent<AudioSource>();
		audio.PublicSource = go.AddComponent<AudioSource>();
		audio.AllAudioSources = new AudioSource[] { audio.BackGroundSource, audio.CountDownSource, audio.PublicSource };
		// Four count-down clips, Audios/CountDown0 to CountDown3; a missing one leaves a null
		// entry.
		audio.CountDownClip = new AudioClip[4];
		for (int i = 0; i < 4; i++)
		{
			audio.CountDownClip[i] = Resources.Load("Audios/CountDown" + i) as AudioClip;
		}

		room.GUIParent = uiRoot.transform;
		room.LoadingCover = loadingCover;
		room.LoadingTips = loadingTips;
		room.ResultWaiting = resultWaiting;
		room.ResultWaitingTips = resultWaitingTips;

		// The game server serves this file from its MotoConfigs folder, and answers 404 when the
		// file is absent.
		license.LoadingCheckUL = "http://" + ServerURL + "/MotoConfigs/License.xml";

		// The UI root is activated before the GameManager, so the UI is already active when the
		// managers first run.
		uiRoot.SetActive(true);
		go.SetActive(true);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// The child keeps its default local position under the parent.
		child.transform.parent = parent.transform;
		return child;
	}

	static void Set(object target, string field, object value)
	{
		// The lookup covers public and non-public instance fields. A private field declared on a
		// base class is not found through the derived type.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
