// Start and main menu (jobs J1-J7, J32-J34): boot, licence, exit, login, quick login, forgotten
// password, saved accounts, settings, tutorial/help/about and Escape, driven from the console.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts a fresh Game. Accounts come from NewAccount, which runs first in a run of its
/// own. Because Game() without keepPrefs wipes PlayerPrefs, such an account exists on the server
/// but is not saved on this phone.
/// </summary>
public class MainMenuTests
{
	/// <summary>
	/// The saved-account list holds "name|password" entries, newest first.
	/// </summary>
	const string SavedAccounts = "MotoSavedAccounts"; // Mode_Group's MainMenu.AccountSaveKey

	/// <summary>
	/// Looked up on each use, because every Game builds new scene objects and a cached manager
	/// would belong to a finished run.
	/// </summary>
	static MotoGameManager Manager
	{
		get { return Game.Get<MotoGameManager>("GameManager"); }
	}

	// A fresh account, made on the server by a quick login in a run of its own.
	static string[] NewAccount()
	{
		// The run is disposed before returning. The name and password live on in the returned
		// array and on the server.
		using (Game g = new Game())
		{
			g.Login();
			return new[] { Manager.NetPlayerInfo.UserName, Manager.NetPlayerInfo.UserPassWord };
		}
	}

	// The main scene as Player/ builds it, with the installed version given, and the licence check
	// kept or removed; runs the boot frames and returns what was printed.
	static StringWriter Boot(bool licenceCheck, int installedVersion)
	{
		// Constructing and disposing a Game starts the server, resets the static state and wipes
		// prefs. The scene is then built by hand, so the version and licence check can be set
		// before the first frame.
		new Game().Dispose(); // the server stand-in is up; what a new process starts with
		StringWriter output = new StringWriter();
		PlayerLoop.Out = output;
		GameObject manager = MainScene.Build();
		// Set before any frame runs, so the boot's version comparison sees this value.
		manager.GetComponent<MotoGameManager>().GameVersion = installedVersion;
		if (!licenceCheck)
		{
			UnityEngine.Object.DestroyImmediate(manager.GetComponent<LicenseCheck>());
		}
		PlayerLoop.Execute("wait 1");
		return output;
	}

	/// <summary>
	/// Boot hands back only a writer, not an IDisposable, so its callers clean up with try/finally
	/// around this.
	/// </summary>
	static void EndBoot()
	{
		PlayerLoop.Reset();
		PlayerLoop.Out = Console.Out;
	}

	/// <summary>
	/// Boot with the licence check removed: 20 maps are read, only road 0 is open, the player gets
	/// 5000 points, both moto lists and 4 prop prices arrive, and the notice shows with no update
	/// dialog.
	/// </summary>
	[Fact]
	public void J1_Boot_ReadsMapsUnlocksRoadZeroGivesPointsFetchesConfigsShowsMessageAndMainMenu()
	{
		using (Game g = new Game())
		{
			MotoGameManager m = Manager;
			Assert.Equal(20, m.MapsConfig.Count);
			Assert.True(m.GetRoadIfEnable(0));
			Assert.False(m.GetRoadIfEnable(1));
			Assert.Equal(5000, m.GetPlayerMark());
			Assert.NotEmpty(m.MotosConfig_Single);
			Assert.NotEmpty(m.MotosConfig_Net);
			Assert.Equal(4, m.PropPrices.Count);
			Assert.Contains("[dialog] 系统公告 | 欢迎来到极速摩托", g.Output);
			Assert.DoesNotContain("游戏更新", g.Output);
			Assert.NotNull(GameObject.Find("Mode_Group/Bt_Single"));
		}
	}

	[Fact]
	public void J1_Boot_ServerVersionNewer_UpdateDialogAcceptOpensDownloadUrl()
	{
		try
		{
			// Installed version 0 with the licence check removed, so the server's version counts
			// as newer.
			StringWriter output = Boot(false, 0);
			Assert.Contains("[dialog] 游戏更新 | 检测到有新版本，是否立即更新？", output.ToString());
			// Answers the update dialog by its accept button's text. The download address must
			// then be printed.
			PlayerLoop.Execute("answer 立即更新");
			Assert.Contains("[url] " + Manager.NewGameURL, output.ToString());
			Assert.StartsWith("http://", Manager.NewGameURL);
		}
		finally
		{
			EndBoot();
		}
	}

	[Fact]
	public void J1_Boot_ConfigDownloadFailed_FetchedAgainTillItLoads()
	{
		// Requests for the net moto config file get a 503 until the set is cleared. Game(false,
		// true) routes the game through the failing server from the first frame on.
		using (FailingServer server = new FailingServer("MotoConfig_Net.xml"))
		using (Game g = new Game(false, true))
		{
			Assert.Null(Manager.MotosConfig_Net);
			// Once the set is empty, later requests pass through, and the retries within the next
			// 4 s must load the list.
			server.Failing.Clear();
			g.Do("wait 4");
			Assert.NotEmpty(Manager.MotosConfig_Net);
		}
	}

	[Fact]
	public void J2_Licence_RefusalQuitsTheGame()
	{
		try
		{
			// The licence check stays in, and its refusal must end in a quit request.
			StringWriter output = Boot(true, 1);
			Assert.True(PlayerLoop.QuitRequested);
			Assert.Contains("[quit]", output.ToString());
		}
		finally
		{
			EndBoot();
		}
	}

	[Fact]
	public void J3_Exit_EscapeOnMainMenuAsks_CancelStays_ConfirmQuits()
	{
		using (Game g = new Game())
		{
			// Escape on the main menu asks first. Cancel keeps the game running, and only the
			// confirm answer quits.
			Assert.Contains("[dialog] 退出游戏？ | 确定要立即退出游戏吗？", g.Do("key Escape"));
			g.Do("answer cancel");
			Assert.False(PlayerLoop.QuitRequested);
			g.Do("key Escape", "answer 确定");
			Assert.True(PlayerLoop.QuitRequested);
		}
	}

	[Fact]
	public void J4_Login_NameAndPassword_EntersRoomInNetworkModeAndSavesAccount()
	{
		string[] a = NewAccount();
		using (Game g = new Game())
		{
			g.Do("click Bt_Net", "type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
			Assert.NotNull(GameObject.Find("Room_Group"));
			Assert.Null(GameObject.Find("Mode_Group"));
			Assert.False(Manager.isSingleMode);
			// A successful login saves "name|password" at the front of the list.
			Assert.Equal(a[0] + "|" + a[1], PlayerPrefsX.GetStringArray(SavedAccounts)[0]);
		}
	}

	[Fact]
	public void J4_Login_Mistakes_EachGiveTheirTipAndStayOnMenu()
	{
		string[] a = NewAccount();
		using (Game g = new Game())
		{
			g.Do("click Bt_Net");
			// Each mistake is tried on its own. The login group stays open after all four.
			Assert.Contains("[tips] 用户名不能为空！", g.Do("type Input_LoginName", "type Input_Pass x", "click Bt_Login"));
			Assert.Contains("[tips] 密码不能为空！", g.Do("type Input_LoginName " + a[0], "type Input_Pass", "click Bt_Login"));
			Assert.Contains("[tips] 您输入的用户名不存在！", g.Do("type Input_LoginName nobody" + a[0], "type Input_Pass x", "click Bt_Login"));
			Assert.Contains("[tips] 您输入的密码不正确！", g.Do("type Input_LoginName " + a[0], "type Input_Pass wrong" + a[1], "click Bt_Login"));
			Assert.NotNull(GameObject.Find("Mode_Group/LoginGroup"));
			// Prefs were wiped at the start, so a missing key shows that no failed login saved
			// anything.
			Assert.False(PlayerPrefs.HasKey(SavedAccounts));
		}
	}

	[Fact]
	public void J4_Boxes_PersistAndAutoLoginOnlyWhenBothTicked()
	{
		string[] a = NewAccount();
		using (Game g = new Game())
		{
			// The clicks here untick both boxes, as the next run's checks show, so the entry is
			// saved with an empty password after the '|'.
			g.Do("click Bt_Net", "click Box_RememberPass", "click Box_AutoLogin",
				"type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
			// Not remembered, the password is kept nowhere here.
			Assert.Equal("", PlayerPrefs.GetString("key_pass"));
			Assert.Equal(a[0] + "|", PlayerPrefsX.GetStringArray(SavedAccounts)[0]);
		}
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net");
			Assert.NotNull(GameObject.Find("Mode_Group"));
			Assert.Equal(a[0], Game.Get<UIInput>("Input_LoginName").text);
			Assert.Equal("", Game.Get<UIInput>("Input_Pass").text);
			Assert.False(Game.Get<UICheckbox>("Box_RememberPass").isChecked);
			Assert.False(Game.Get<UICheckbox>("Box_AutoLogin").isChecked);
			// Ticking both boxes again and logging in saves the password with auto-login on.
			g.Do("click Box_RememberPass", "click Box_AutoLogin", "type Input_Pass " + a[1], "click Bt_Login");
		}
		using (Game g = new Game(true))
		{
			// Output of this step alone, so the count below covers only the automatic login.
			string said = g.Do("click Bt_Net");
			Assert.NotNull(GameObject.Find("Room_Group"));
			Assert.Equal(a[0], Manager.NetPlayerInfo.UserName);
			// The network check answers once.
			Assert.Equal(2, said.Split("NetOn check").Length);
		}
	}

	[Fact]
	public void J5_QuickLogin_EmptyFields_ServerMakesAccountFillsFieldsAndLogsIn()
	{
		using (Game g = new Game())
		{
			// Quick login with empty fields: the server makes the account, the fields are filled,
			// and the pair is saved like a typed login.
			g.Login();
			NetPlayer p = Manager.NetPlayerInfo;
			Assert.NotNull(GameObject.Find("Room_Group"));
			Assert.False(string.IsNullOrEmpty(p.UserName));
			Assert.False(string.IsNullOrEmpty(p.UserPassWord));
			Assert.Equal(p.UserName + "|" + p.UserPassWord, PlayerPrefsX.GetStringArray(SavedAccounts)[0]);
		}
	}

	[Fact]
	public void J6_ForgotPassword_AccountSavedHere_ServerPasswordFilledAndUsed()
	{
		string[] a = NewAccount();
		using (Game g = new Game())
		{
			// The first run saves the account on this phone. The second keeps prefs, empties the
			// password and asks for it.
			g.Do("click Bt_Net", "click Box_AutoLogin", "type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
		}
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net", "type Input_Pass", "click Bt_GetPass");
			Assert.NotNull(GameObject.Find("Room_Group"));
			Assert.Equal(a[1], Manager.NetPlayerInfo.UserPassWord);
		}
	}

	[Fact]
	public void J6_ForgotPassword_EmptyNameOrAccountNeverUsedHere_NoRequest()
	{
		string[] a = NewAccount();
		using (Game g = new Game())
		{
			g.Do("click Bt_Net");
			// Typing with no text empties the field.
			string empty = g.Do("type Input_LoginName", "click Bt_GetPass");
			Assert.Contains("[log] 用户名不能为空！", empty);
			// The test takes the absence of "@@@" in the output as no request having been made.
			Assert.DoesNotContain("@@@", empty);
			// A real account, but never saved here: the new Game() wiped the saved list.
			string unknown = g.Do("type Input_LoginName " + a[0], "click Bt_GetPass");
			Assert.Contains("[tips] 很抱歉，您没有在此手机上使用过该账户，不能使用忘记密码功能！", unknown);
			Assert.Equal("", Game.Get<UIInput>("Input_Pass").text);
			Assert.NotNull(GameObject.Find("Mode_Group"));
		}
	}

	[Fact]
	public void J7_SavedAccounts_ListShowsNamesPickingFillsBoth_TypedTextLosesWideCharsAndSpaces()
	{
		string[] a = NewAccount();
		string[] b = NewAccount();
		using (Game g = new Game())
		{
			// Run one saves a, run two saves b, so b, being the newest, is listed first.
			g.Do("click Bt_Net", "click Box_AutoLogin", "type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
		}
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net", "type Input_LoginName " + b[0], "type Input_Pass " + b[1], "click Bt_Login");
		}
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net", "click Bt_AccountSelect");
			Assert.Equal(b[0], Game.Get<UILabel>("Account0").text);
			Assert.Equal(a[0], Game.Get<UILabel>("Account1").text);
			Assert.Null(GameObject.Find("Account2"));
			// While the account list is open, the password field is not found.
			Assert.Null(GameObject.Find("Input_Pass"));
			g.Do("click Account1");
			Assert.Null(GameObject.Find("AccountSelectGUI"));
			Assert.Equal(a[0], Game.Get<UIInput>("Input_LoginName").text);
			Assert.Equal(a[1], Game.Get<UIInput>("Input_Pass").text);

			// The name text after the command is " ab 中c d". The spaces and the wide character are
			// dropped, leaving "abcd", and the same happens to the password.
			g.Do("type Input_LoginName  ab 中c d", "type Input_Pass p 密 w");
			Assert.Equal("abcd", Game.Get<UIInput>("Input_LoginName").text);
			Assert.Equal("pw", Game.Get<UIInput>("Input_Pass").text);
		}
	}

	[Fact]
	public void J7_SavedAccounts_CappedAtSixNewestFirst_SavedAccountMovesToFront()
	{
		string[] a = NewAccount();
		string me = a[0] + "|" + a[1];
		string[] six = { "u1|p", "u2|p", "u3|p", "u4|p", "u5|p", "u6|p" };
		// Stored before Game(true), which keeps prefs, so six older accounts are waiting.
		PlayerPrefsX.SetStringArray(SavedAccounts, six);
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net", "type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
			// The list is capped at six: the new login goes in front and "u6|p" falls off the end.
			Assert.Equal(new[] { me, "u1|p", "u2|p", "u3|p", "u4|p", "u5|p" }, PlayerPrefsX.GetStringArray(SavedAccounts));
		}
		// Saved already: it moves to the front, listed once.
		PlayerPrefsX.SetStringArray(SavedAccounts, "u1|p", "u2|p", me, "u4|p", "u5|p", "u6|p");
		using (Game g = new Game(true))
		{
			g.Do("click Bt_Net", "type Input_LoginName " + a[0], "type Input_Pass " + a[1], "click Bt_Login");
			// The existing entry moves from the third place to the front, so the list stays at six
			// and "u6|p" is kept.
			Assert.Equal(new[] { me, "u1|p", "u2|p", "u4|p", "u5|p", "u6|p" }, PlayerPrefsX.GetStringArray(SavedAccounts));
		}
	}

	[Fact]
	public void J32_Settings_TogglesShowApplyAndLastAcrossRuns()
	{
		using (Game g = new Game())
		{
			// Each click toggles one setting from its default. Quality gives a tip while it
			// switches, and the level ends at 0.
			string said = g.Do("click Bt_Setting", "click Bt_BGM", "click Bt_SoundEffect", "click Bt_Shave",
				"click Bt_View", "click Bt_Control", "click Bt_Quality");
			Assert.Contains("[tips] 画面质量转换中...", said);
			Assert.False(Manager.IsVibrate);
			Assert.False(Manager.IsCamaraBehind);
			Assert.False(Manager.IsGravityType);
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			g.Do("click Bt_SettingBack");
			Assert.Null(GameObject.Find("Setting_Group"));
		}
		// Game() sets every MotoSetting flag back to true, so the values that are off here must
		// come from prefs kept from the last run.
		using (Game g = new Game(true))
		{
			Assert.False(Manager.IsVibrate);
			Assert.False(Manager.IsCamaraBehind);
			Assert.False(Manager.IsGravityType);
			Assert.Equal(0f, NGUITools.soundVolume);
			g.Do("click Bt_Setting");
			// The control label's text has a line break in it.
			string[] shown = { "关", "关", "关", "前", "触\r\n摸", "低" };
			string[] labels = { "Label_BGM", "Label_SoundEffect", "Label_Shave", "Label_View", "Label_Control", "Label_Quality" };
			for (int i = 0; i < 6; i++)
			{
				Assert.Equal(shown[i], Game.Get<UILabel>(labels[i]).text);
			}
			// One click turns music back on and the label follows.
			g.Do("click Bt_BGM");
			Assert.Equal("开", Game.Get<UILabel>("Label_BGM").text);
			Assert.True(MotoSetting.GetIfBgmOn());
		}
	}

	[Fact]
	public void J33_Tutorial_SwipesPagesLastPageCloses_HelpAndAboutOpenAndGoBack()
	{
		using (Game g = new Game())
		{
			// Dragging right to left goes one page forward, and left to right one page back: two
			// forward and one back ends on page 1.
			g.Do("click Bt_Teach", "drag 600 200 100 200", "drag 600 200 100 200", "drag 100 200 600 200");
			Assert.Equal(1, Game.Get<Teach>("Teach_Group").CurrentSelectID);
			g.Do("drag 600 200 100 200", "drag 600 200 100 200", "drag 600 200 100 200", "wait 1");
			// Three more pages reach page 4. The wait lets the slide finish: x = -3200 is 4 pages
			// of 800, the screen's width.
			Assert.Equal(4, Game.Get<Teach>("Teach_Group").CurrentSelectID);
			Assert.Equal(-3200f, GameObject.Find("Teach_Group/Texs").transform.localPosition.x, 1);
			// A forward swipe on the last page closes the tutorial.
			g.Do("drag 600 200 100 200");
			Assert.Null(GameObject.Find("Teach_Group"));
			// The tutorial is gone, so the next Escape is the main menu's.
			Assert.Contains("[dialog] 退出游戏？", g.Do("key Escape"));
			g.Do("answer cancel", "click Bt_Help");
			Assert.NotNull(Game.Get<UILabel>("Label_Help"));
			g.Do("click Bt_HelpBack", "click Bt_About");
			Assert.Null(GameObject.Find("Help_Group"));
			Assert.NotNull(Game.Get<UILabel>("Label_About"));
			g.Do("click Bt_AboutBack");
			Assert.Null(GameObject.Find("About_Group"));
		}
	}

	[Fact]
	public void J34_Back_EscapeClosesWindowThenLoginGroupThenAsksToExit()
	{
		using (Game g = new Game())
		{
			// Each Escape closes only the topmost thing: first the settings window, then the
			// tutorial, then the login group. Only after that does Escape ask to exit.
			Assert.DoesNotContain("[dialog]", g.Do("click Bt_Net", "click Bt_Setting", "key Escape"));
			Assert.Null(GameObject.Find("Setting_Group"));
			Assert.NotNull(GameObject.Find("Mode_Group/LoginGroup"));
			Assert.DoesNotContain("[dialog]", g.Do("click Bt_Teach", "key Escape"));
			Assert.Null(GameObject.Find("Teach_Group"));
			Assert.DoesNotContain("[dialog]", g.Do("key Escape"));
			Assert.Null(GameObject.Find("Mode_Group/LoginGroup"));
			Assert.Contains("[dialog] 退出游戏？", g.Do("key Escape"));
		}
	}
}
