// Network play (jobs J17-J31): room, net moto select, loading, race result, store, lottery,
// activities, feedback, head, leaderboards, password, nickname, exchange code, player info and
// first charge, driven from the console after a login, against the game-server stand-in.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// J19 requires each robot's nickname to be one of these.
	/// </summary>
	static readonly string[] Robots = { "风驰电掣", "摩托小王子", "赛道狂人", "极速飞侠", "夜行者", "闪电侠", "追风少年", "飙车达人", "铁骑", "疾风骑士" };

	static MotoGameManager Manager
	{
		get { return Game.Get<MotoGameManager>("GameManager"); }
	}

	static NetPlayer Me
	{
		get { return Manager.NetPlayerInfo; }
	}

	/// <summary>
	/// True while an object with that name or path can be found.
	/// </summary>
	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	// A new account, logged in, in the room with the first-charge offer closed.
	static Game InRoom()
	{
		// The caller owns the returned Game and must dispose it. The first-charge offer appears
		// right after login, as J17 shows, so it is closed here.
		Game g = new Game();
		g.Login();
		g.Do("click Bt_FirstChargeClose");
		Assert.True(Shown("Room_Group"));
		return g;
	}

	// Store: turns all 100 coins of a new account into points.
	static void SpendAllCoins(Game g)
	{
		// 100 coins at 1000 points each gives 100000 points, taking the account to 110000.
		g.Do("click Bt_Shop", "click Bt_DH100", "click Bt_DuiHuan", "key Escape");
		Assert.Equal(0, Me.UserCoins);
	}

	// From the room: the 2000 room's race through loading, driven until the result screen has counted up.
	static string RaceToResult(Game g)
	{
		// Starts the 2000 room's race and drives it until the net result screen shows up.
		string said = g.Do("click Bt_Round2000", "click Bt_Start");
		said += RaceTests.Drive(g, () => Shown("GameResult_Net"), 0f, 300f);
		// Waits at most 30 × 2 s for the waiting panel to go, then requires the result screen
		// without it.
		for (int i = 0; i < 30 && Shown("ResultWaiting"); i++)
		{
			said += g.Do("wait 2");
		}
		Assert.True(Shown("GameResult_Net"));
		Assert.False(Shown("ResultWaiting"));
		return said;
	}

	[Fact]
	public void J17_Room_ShowsPlayerOffersFirstChargeAndMessageOnceRoundsMoreAndLeave()
	{
		using (Game g = new Game())
		{
			g.Login();
			Assert.Equal(Me.UserNickName, Game.Text("Room_Group/Label_NickName"));
			// A new account starts with 10000 points and head 0.
			Assert.Equal("积分:10000", Game.Text("Room_Group/Label_Points"));
			Assert.Equal("0", Game.Get<UITexture>("Room_Group/PlayerHead").mainTexture.name);
			Assert.NotNull(Me.UserProps);
			Assert.True(Shown("FirstCharge"));
			g.Do("click Bt_FirstChargeClose");

			Assert.Contains("[anim] MoreIn", g.Do("click Bt_More"));
			Assert.True(Shown("Room_Group/Cover"));
			Assert.Contains("[anim] MoreOut", g.Do("click Cover"));
			Assert.False(Shown("Room_Group/Cover"));

			g.Do("click Bt_Round5000");
			Assert.True(Shown("ChangeCar_Net_Group"));
			Assert.Equal(5000, Room.RoundPoindCondition);
			g.Do("key Escape");
			Assert.True(Shown("Room_Group"));
			// The activity notice is shown once in the whole run, even after coming back from the
			// moto select.
			Assert.Single(Regex.Matches(g.Output, @"\[dialog\] 活动公告"));

			// Escape in the room asks to leave network mode; confirming returns to the main menu.
			Assert.Contains("[dialog] 退出比赛？ | 确定退出联网模式，并重新登录吗？", g.Do("key Escape"));
			g.Do("answer 确定");
			Assert.True(Shown("Mode_Group"));
			Assert.False(Shown("Room_Group"));
		}
	}

	[Fact]
	public void J18_NetMotoSelect_ShowsMotosLocksOwnedOnlyAndBuysFromServer()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_Round2000");
			// The 2000 room allows only the first moto, so the selection stays at 0.
			Assert.Contains("[tips] 初级场只能选择第一辆摩托噢！", g.Do("click Logo1"));
			Assert.Equal(0, NetMotoSelect.CurrentSelectID);
			g.Do("key Escape", "click Bt_Round5000");
			Assert.Equal("积分:10000 金币:100", Game.Text("Label_PlayerMoney"));
			Assert.Equal(Me.UserNickName + "(" + Me.UserName + ")", Game.Text("Label_PlayerName"));

			// A drag from right to left selects the next moto, ID 1, which is locked and costs
			// 8000 points.
			g.Do("drag 400 300 200 300");
			Assert.Equal(1, NetMotoSelect.CurrentSelectID);
			Assert.Equal("UI_MotoLogo1_1", Game.Get<UISprite>("Logo1").spriteName);
			Assert.Equal("幽魂DX-450", Game.Text("Label_MotoName"));
			Assert.Equal("8000积分", Game.Text("Label_TrainingMark"));
			Assert.False(Shown("ChangeCar_Net_Group/Bt_Start"));
			Assert.True(Shown("MotoLock"));

			Assert.Contains("[tips] 恭喜你，摩托车购买成功！", g.Do("click Bt_BuyMotos"));
			Assert.Contains(Me.UserProps, p => p.PropID == 11);
			// 10000 - 8000 leaves 2000 points; coins are untouched and the moto becomes current.
			Assert.Equal("积分:2000 金币:100", Game.Text("Label_PlayerMoney"));
			Assert.True(Shown("ChangeCar_Net_Group/Bt_Start"));
			Assert.False(Shown("MotoLock"));
			Assert.Equal(1, Manager.CurrentMotoConfigID);

			g.Do("click Logo2");
			// With 2000 points left the next moto is not bought and its prop never appears.
			Assert.Contains("[tips] 积分不足，请在商城内兑换足够积分！", g.Do("click Bt_BuyMotos"));
			Assert.DoesNotContain(Me.UserProps, p => p.PropID == 12);
		}
	}

	[Fact]
	public void J19_NetLoading_JoinsGetsSixRobotsAndRacesThemByName()
	{
		using (Game g = InRoom())
		{
			string said = g.Do("click Bt_Round2000", "click Bt_Start");
			Assert.Contains("[log] gametype is 1", said);
			Assert.Contains("[log] success", said);
			Assert.Equal(6, Manager.AIPlayerInfoList.Count);
			Assert.All(Manager.AIPlayerInfoList, r => Assert.Contains(r.UserNickName, Robots));
			Assert.Equal(15, Manager.CurrentMapConfigID);
			Assert.Equal(GameStyles.前三名赛, Manager.GameStyle);
			Assert.True(Shown("Playing_Group"));
			// Robots are placed in list order: the three left slots first, then the three right
			// ones.
			string[] riders = { "AILeft1", "AILeft2", "AILeft3", "AIRight1", "AIRight2", "AIRight3" };
			for (int i = 0; i < 6; i++)
			{
				Assert.Equal(Manager.AIPlayerInfoList[i].UserNickName, Game.Text(riders[i] + "/PlayerName"));
			}
			Assert.Equal(Me.UserNickName, Game.Text("PlayerCar/PlayerName"));
		}
	}

	[Fact]
	public void NetLoading_NoRobots_TipAndBackToMotoSelect()
	{
		using (Game g = InRoom())
		using (new FailingServer("getrobots"))
		{
			FailingServer.Use();
			Assert.Contains("[tips] 网络连接失败，请稍后再试！", g.Do("click Bt_Round2000", "click Bt_Start"));
			Assert.True(Shown("ChangeCar_Net_Group"));
			Assert.False(Shown("Playing_Group"));
		}
	}

	[Fact]
	public void PropBar_EachOwnedPropUsedOnceWhileTheServerHasNotTakenIt()
	{
		using (Game g = InRoom())
		{
			// One purchase of prop 1 gives 5 of it (J30 shows 5). The wait lets the race get going
			// before the prop bar is used.
			g.Do("click Bt_Shop", "click Bt_DJ1", "click Bt_BuyProp", "key Escape", "click Bt_Round2000", "click Bt_Start", "wait 4");
			using (new FailingServer("useprop"))
			{
				FailingServer.Use();
				string said = "";
				// The server never takes the prop here, yet 6 clicks give only 5 SpeedUp sounds:
				// each owned prop works once, and the sixth click, with none left, brings up the
				// store box.
				for (int i = 0; i < 6; i++)
				{
					said += g.Do("click Bt_DJ1");
				}
				Assert.Equal(5, Regex.Matches(said, @"\[audio\] SpeedUp").Count);
				Assert.True(Shown("StoreBox"));
			}
		}
	}

	[Fact]
	public void J20_NetResult_RanksSevenByTimeScoresTopThreeAndPostsGameLog()
	{
		using (Game g = InRoom())
		{
			string said = RaceToResult(g);
			// The names must be the six robots plus the player, in any order.
			string[] names = Enumerable.Range(0, 7).Select(i => Game.Text("GameResult_Net/Row" + i + "/NickName")).ToArray();
			Assert.Equal(Manager.AIPlayerInfoList.Select(r => r.UserNickName).Append(Me.UserNickName).OrderBy(n => n), names.OrderBy(n => n));
			string[] times = Enumerable.Range(0, 7).Select(i => Game.Text("GameResult_Net/Row" + i + "/UsedTime")).ToArray();
			Assert.All(times, t => Assert.Matches(@"^\d\d:\d\d:\d\d$", t));
			// Times are fixed-width two-digit fields, so ordinal order is time order, and the rows
			// must be fastest first.
			Assert.Equal(times.OrderBy(t => t, StringComparer.Ordinal), times);
			Assert.Equal(new[] { "300", "200", "100", "0", "0", "0", "0" }, Enumerable.Range(0, 7).Select(i => Game.Text("GameResult_Net/Row" + i + "/GotPoints")));
			// The game log lists the top three, places 1, 2 and 3 joined by '|', before the
			// request's own log lines.
			Match log = Regex.Match(said, @"\[log\] (\d+),1,\d+\|(\d+),2,\d+\|(\d+),3,\d+\n\[log\] gametype is 1\n\[log\] result:success\n");
			Assert.True(log.Success, said);
			// The player's place scores on the server; the info fetched again shows it.
			int place = Array.IndexOf(names, Me.UserNickName);
			Assert.InRange(place, 0, 2);
			Assert.Equal(10000 + new[] { 300, 200, 100 }[place], Me.UserPoints);

			g.Do("click Bt_BackToMotoSelect");
			Assert.True(Shown("ChangeCar_Net_Group"));
			Assert.False(Shown("Playing_Group"));
			Assert.Null(Manager.Player);
		}
	}

	[Fact]
	public void J21_Store_ExchangesCoinsBuysPropsSwitchesTabsAndGoesBack()
	{
		using (Game g = InRoom())
		{
			// 10 coins plus one press of add makes 11 coins, shown as 11000 points.
			g.Do("click Bt_Shop", "click Bt_DH10", "press Bt_DHAdd", "release Bt_DHAdd");
			Assert.Equal("11000积分", Game.Text("Label_DHPoints"));
			Assert.Equal("所需金币:11金币", Game.Text("Label_DHNeedPoints"));
			Assert.Contains("[tips] 恭喜您，积分兑换成功！", g.Do("click Bt_DuiHuan"));
			// 100 - 11 = 89 coins, and 10000 + 11000 = 21000 points.
			Assert.Equal(89, Me.UserCoins);
			Assert.Equal(21000, Me.UserPoints);

			g.Do("click Bt_DJ2");
			Assert.Equal("烈火飞弹", Game.Text("StoreBox/Label_PropName"));
			Assert.Equal("UI_Skill_02", Game.Get<UISprite>("StoreBox/PropTex").spriteName);
			// One press of add makes the count 6, for 1800 points.
			g.Do("press Bt_PropAdd", "release Bt_PropAdd");
			Assert.Equal("6", Game.Text("StoreBox/Label_PropCount"));
			Assert.Equal("1800积分", Game.Text("StoreBox/Label_PropPrice"));
			Assert.Contains("[tips] 恭喜您，道具购买成功！", g.Do("click Bt_BuyProp"));
			Assert.False(Shown("StoreBox"));
			g.Do("key Escape", "click Bt_Info");
			// 21000 - 1800 leaves 19200.
			Assert.Equal("积分:19200", Game.Text("Information_Group/Label_Points"));
			Assert.Equal("6", Game.Text("Label_Prop2"));

			g.Do("click Bt_InfoBack", "click Bt_Shop", "click Bt_CzRight");
			// The right tab slides to 0 and the left one moves out to 900.
			Assert.Equal(Vector3.zero, GameObject.Find("Cz/CzRight").transform.localPosition);
			Assert.Equal(new Vector3(900, 0, 0), GameObject.Find("Cz/CzLeft").transform.localPosition);
			g.Do("key Escape");
			Assert.True(Shown("Room_Group"));
		}
	}

	[Fact]
	public void J22_Lottery_DrawCostsTenCoinsShowsPrizeAndContinueResets()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_MysteryBox");
			Assert.Equal("金币:100", Game.Text("Choujiang_Group/Label_Coins"));
			string said = g.Do("click Item3/Card", "click Item4/Card", "wait 2");
			Assert.Contains("[anim] Gift", said);
			// While the card turns the cards are off: the second touch misses, the box stays on the first.
			Assert.Contains("Item4/Card can't be touched", said);
			Choujiang choujiang = Game.Get<Choujiang>("Choujiang_Group");
			Assert.Equal(choujiang.PosList[3], choujiang.SelectedItemBox.localPosition);
			// One draw costs 10 coins, so 100 becomes 90.
			Assert.Equal(90, Me.UserCoins);
			Assert.Equal("金币:90", Game.Text("Choujiang_Group/Label_Coins"));
			// The card's sprite "UI_CJ_<n>" gives the prize; e.g. "UI_CJ_7" picks ChouJiangTips[7]
			// for the message.
			int prize = int.Parse(Game.Get<UISprite>("Item3/Card").spriteName.Substring("UI_CJ_".Length));
			Assert.InRange(prize, 1, 11);
			string tip = choujiang.ChouJiangTips[prize];
			Assert.Equal("恭喜获得" + tip + "奖励", Game.Text("Label_GotPropTips"));

			// Continuing turns every card back after the wait and charges nothing, so coins stay
			// at 90.
			g.Do("click Bt_ContinueChouJiang", "wait 4");
			Assert.Equal("每次抽奖将消耗10金币", Game.Text("Label_GotPropTips"));
			Assert.All(Enumerable.Range(0, 10), i => Assert.Equal("UI_CJ_0", Game.Get<UISprite>("Item" + i + "/Card").spriteName));
			Assert.Equal(90, Me.UserCoins);
		}
	}

	[Fact]
	public void J23_Activities_ListsServerActivitiesShowsMessageAndGoesBack()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_HuoDong");
			Assert.Equal(new[] { "每日抽奖", "积分兑换", "排行榜争霸" }, Enumerable.Range(0, 3).Select(i => Game.Text("item" + i + "/TitleLabel")));
			Assert.NotNull(Game.Get<UITexture>("item2/Background").mainTexture);
			// Opening an activity hides the list. The first back returns to the list and the
			// second closes the screen.
			g.Do("click item1");
			Assert.Equal("1金币可兑换1000积分，用积分购买道具和摩托车。", Game.Text("DetailLabel"));
			Assert.False(Shown("UIPanel_Activitys"));
			g.Do("click Bt_HuoDongBack");
			Assert.False(Shown("DetailLabel"));
			Assert.True(Shown("item1"));
			g.Do("click Bt_HuoDongBack");
			Assert.False(Shown("HuoDong_Group"));
			Assert.False(Shown("item1"));
		}
	}

	[Fact]
	public void J24_Feedback_PostsToServer()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_KeFu");
			Assert.Equal("手机|账号:" + Me.UserName, Game.Text("Label_Account"));
			Assert.Contains("[tips] 感谢您的宝贵意见,您已提交成功!", g.Do("type Input_Contact 比赛很好玩", "click Bt_PostContact"));
		}
	}

	[Fact]
	public void J25_Head_PicksAndSavesOnServerAndUpdatesCurrentScreen()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_HeadChange", "click Bt_Head5");
			Head head = Game.Get<Head>("Head_Group");
			// The selection box moves to the position of head 5.
			Assert.Equal(head.HeadTexPosList[5], head.SelectedItemBox.localPosition);
			Assert.Contains("[tips] 头像更改成功！", g.Do("click Bt_SaveHead"));
			Assert.False(Shown("Head_Group"));
			Assert.Equal("5", Game.Get<UITexture>("Room_Group/PlayerHead").mainTexture.name);
			// Escape in the room brings the leave dialog, so no window is left open; cancel stays.
			Assert.Contains("[dialog] 退出比赛？", g.Do("key Escape", "answer 取消"));

			g.Do("click Bt_Info", "click Bt_InfoHead", "click Bt_Head2", "click Bt_SaveHead");
			Assert.Equal("2", Game.Get<UITexture>("Information_Group/HeadTex").mainTexture.name);
			g.Do("click Bt_InfoBack");
			// Clearing the cached head shows that opening the moto select fetches it again, giving
			// the saved 2.
			Me.HeadID = -1;
			g.Do("click Bt_Round2000");
			Assert.Equal(2, Me.HeadID);
		}
	}

	[Fact]
	public void J26_Leaderboards_ShowsThreeRanksVirtualThenRealWithOwnLineAndPages()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_Leaderboard");
			Assert.Equal("金牌数量", Game.Text("Label_RankType"));
			Assert.Equal("UI_Rank_WinnerN", Game.Get<UISprite>("Tab_Winner").spriteName);
			// The first rows are the server's robots; row 5 is the player's own line.
			Assert.Equal("风驰电掣", Game.Text("Champ_Group/Row0/NickName"));
			Assert.Equal("12", Game.Text("Champ_Group/Row0/Mark"));
			Assert.Equal(Me.UserNickName, Game.Text("Champ_Group/Row5/NickName"));

			g.Do("click Tab_Speed");
			Assert.Equal("最快时间", Game.Text("Label_RankType"));
			Assert.Equal("UI_Rank_SpeedN", Game.Get<UISprite>("Tab_Speed").spriteName);
			// The chosen tab shows its "N" sprite and the others their "C" one.
			Assert.Equal("UI_Rank_WinnerC", Game.Get<UISprite>("Tab_Winner").spriteName);
			Assert.Equal("01:35:23", Game.Text("Champ_Group/Row0/Mark"));

			g.Do("click Tab_Points");
			Assert.Equal("积分", Game.Text("Label_RankType"));
			Assert.Equal("168000", Game.Text("Champ_Group/Row0/Mark"));
			// Five rows a page: there is no previous page on page 1, and page 2 starts at place 6.
			Assert.False(Shown("Bt_PrePage"));
			g.Do("click Bt_NextPage");
			Assert.Equal("6", Game.Text("Champ_Group/Row0/Pos"));
			Assert.True(Shown("Bt_PrePage"));
			g.Do("click Bt_PrePage");
			Assert.Equal("1", Game.Text("Champ_Group/Row0/Pos"));
		}
	}

	[Fact]
	public void J27_Password_ChangesOnServerClosesWindowAndKeepsPlaying()
	{
		using (Game g = InRoom())
		{
			string name = Me.UserName;
			// "pw" plus the name gives each account a new password of its own.
			g.Do("click Bt_ChangePW", "type Input_OldPW " + Me.UserPassWord, "type Input_NewPW pw" + name, "type Input_RePW pw" + name);
			Assert.Contains("[tips] 密码修改成功，请牢记新密码！", g.Do("click Bt_SavePW"));
			Assert.False(Shown("ChangPassWord_Group"));
			Assert.Contains("[dialog] 退出比赛？", g.Do("key Escape", "answer 取消"));

			// later requests send the new password: a draw goes through
			g.Do("click Bt_MysteryBox", "click Item0/Card", "wait 2");
			// The draw charges 10 of the 100 coins, which shows that the new password was
			// accepted.
			Assert.Equal(90, Me.UserCoins);

			// Logging in again with the new password goes straight back to the room.
			g.Do("click Bt_ChangeAccount", "type Input_LoginName " + name, "type Input_Pass pw" + name, "click Bt_Login");
			Assert.True(Shown("Room_Group"));
		}
	}

	[Fact]
	public void J28_Nickname_InputDialogChangesOnServerCutAndRefreshesInfo()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_Info");
			Assert.Contains("[input] 更改昵称", g.Do("click Bt_NickName"));
			// The nickname is cut to its first 7 characters: the 14 typed become "新昵称很长很长".
			Assert.Contains("[tips] 恭喜您，昵称更改成功！", g.Do("answer 新昵称很长很长很长很长的名字"));
			Assert.Equal("新昵称很长很长", Me.UserNickName);
			Assert.Equal("呢称:新昵称很长很长", Game.Text("Information_Group/Label_NickName"));
			g.Do("click Bt_InfoBack");
			Assert.Equal("新昵称很长很长", Game.Text("Room_Group/Label_NickName"));
		}
	}

	[Fact]
	public void J29_ExchangeCode_VerifiedOnServerGivesPropsOrHonourPoints()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_Info");
			MotoGameManager m = Manager;
			// The server takes each of its five codes once: the first unused one gives a reward.
			foreach (string code in new[] { "MOTO2026A", "MOTO2026B", "MOTO2026C", "MOTO2026D", "MOTO2026E" })
			{
				Assert.Contains("[input] 金币或激活码兑换", g.Do("click Bt_ExchangeCode"));
				string said = g.Do("answer " + code);
				// Props 0 to 3 plus honour points: 5000 when nothing was gained, 5003 for 3 props,
				// 10000 or 55000 for the honour rewards.
				int total = Enumerable.Range(0, 4).Sum(m.GetPropNum) + m.GetPlayerMark();
				if (said.Contains("[tips] 该兑换码已被使用！"))
				{
					Assert.Equal(5000, total);
					continue;
				}
				Assert.Matches(@"\[tips\] 恭喜您获得(3个\S+道具|5000荣誉分|50000荣誉分)！", said);
				Assert.Equal(said.Contains("50000荣誉分") ? 55000 : said.Contains("5000荣誉分") ? 10000 : 5003, total);
				// The first code that gives a reward ends the test. If all five codes are already
				// used, the fail below is reached.
				return;
			}
			Assert.Fail("no code gave a reward");
		}
	}

	[Fact]
	public void J30_PlayerInfo_ShowsIdNickCoinsPointsPropsAndMotoLocks()
	{
		using (Game g = InRoom())
		{
			// The 5000 room's moto 1 costs 8000, leaving 2000, and 5 of prop 1 then cost 500,
			// leaving 1500.
			g.Do("click Bt_Round5000", "click Logo1", "click Bt_BuyMotos", "click Bt_ToStore", "click Bt_DJ1", "click Bt_BuyProp", "key Escape", "click Bt_Info");
			Assert.Equal("ID:" + Me.VirtualUserID, Game.Text("Label_ID"));
			Assert.Equal("昵称:" + Me.UserNickName, Game.Text("Information_Group/Label_NickName"));
			Assert.Equal("金币:100", Game.Text("Information_Group/Label_Coins"));
			Assert.Equal("积分:1500", Game.Text("Information_Group/Label_Points"));
			Assert.Equal(new[] { "5", "0", "0", "0" }, new[] { 1, 2, 3, 4 }.Select(i => Game.Text("Label_Prop" + i)));
			// Only moto 11's lock is off, the moto bought above (PropID 11 in J18).
			Assert.Equal(new[] { false, true, true, true }, new[] { 11, 12, 13, 14 }.Select(i => Game.Get<UISprite>("Lock" + i).enabled));
		}
	}

	[Fact]
	public void J31_FirstCharge_OfferShowsTheItemOfTheMode()
	{
		using (Game g = new Game())
		{
			g.Login();
			Assert.True(Shown("FirstCharge/TenCoins"));
			Assert.False(Shown("FirstCharge/OneThousandPoints"));
		}
	}

	[Fact]
	public void RoundSelect_TooFewPoints_TipAndStaysInRoom()
	{
		using (Game g = InRoom())
		{
			// 10000 points are too few for the 20000 room.
			Assert.Contains("[tips] 积分不足，请到商城兑换足够积分再参加比赛!", g.Do("click Bt_Round20000"));
			Assert.True(Shown("Room_Group"));
			Assert.False(Shown("ChangeCar_Net_Group"));
		}
	}

	[Fact]
	public void NetMotoSelect_PointsBelowTheRoomAfterStore_TipAndBackToRoom()
	{
		using (Game g = InRoom())
		{
			// After the moto purchase 2000 points remain, below the 5000 room, so leaving the
			// store goes back to the room with a tip.
			g.Do("click Bt_Round5000", "click Logo1", "click Bt_BuyMotos", "click Bt_ToStore");
			Assert.True(Shown("Store_Group"));
			Assert.Contains("[tips] 积分不足，请到商城兑换足够积分再参加比赛!", g.Do("key Escape"));
			Assert.True(Shown("Room_Group"));
			Assert.False(Shown("ChangeCar_Net_Group"));
		}
	}

	[Fact]
	public void Lottery_ThreeInARowThenCardsReset_TooFewCoinsTip()
	{
		using (Game g = InRoom())
		{
			// Three draws cost 30 coins. After the third, the cards not picked are shown, so at
			// least one of Item3 to Item9 has a face.
			g.Do("click Bt_MysteryBox", "click Item0/Card", "wait 2", "click Item1/Card", "wait 2", "click Item2/Card", "wait 3");
			Assert.Contains(Enumerable.Range(3, 7), i => Game.Get<UISprite>("Item" + i + "/Card").spriteName != "UI_CJ_0");
			g.Do("wait 4");
			Assert.Equal(70, Me.UserCoins);
			Assert.All(Enumerable.Range(0, 10), i => Assert.Equal("UI_CJ_0", Game.Get<UISprite>("Item" + i + "/Card").spriteName));
			Assert.Equal("每次抽奖将消耗10金币", Game.Text("Label_GotPropTips"));

			// 50 + 10 + 1 = 61 coins are exchanged, leaving 70 - 61 = 9, one short of a draw, so
			// the card stays face down.
			g.Do("key Escape", "click Bt_Shop", "click Bt_DH50", "click Bt_DuiHuan", "click Bt_DH10", "click Bt_DuiHuan");
			g.Do("click Bt_DH1", "click Bt_DuiHuan", "key Escape", "click Bt_MysteryBox");
			Assert.Equal(9, Me.UserCoins);
			string said = g.Do("click Item0/Card", "wait 2");
			Assert.Contains("[tips] 金币不足，请先充值！", said);
			Assert.DoesNotContain("[anim] Gift", said);
			Assert.Equal("UI_CJ_0", Game.Get<UISprite>("Item0/Card").spriteName);
		}
	}

	[Fact]
	public void Feedback_SecondTheSameDay_Tip()
	{
		using (Game g = InRoom())
		{
			// Feedback can be posted once a day; the second post gets the tip and no success.
			g.Do("click Bt_KeFu", "type Input_Contact 第一次", "click Bt_PostContact", "key Escape", "click Bt_KeFu");
			string said = g.Do("type Input_Contact 第二次", "click Bt_PostContact");
			Assert.Contains("[tips] 今天您已提交过宝贵建议!", said);
			Assert.DoesNotContain("提交成功", said);
		}
	}

	[Fact]
	public void Password_WrongOldOrUnlikeConfirmation_MessageAndWindowStays()
	{
		using (Game g = InRoom())
		{
			string pass = Me.UserPassWord;
			// The old password is wrong here, so the change is refused and the window stays.
			g.Do("click Bt_System", "click Bt_ToChangePW", "type Input_OldPW x" + pass, "type Input_NewPW new1", "type Input_RePW new1");
			Assert.Contains("[tips] 原密码不正确！", g.Do("click Bt_SavePW"));
			Assert.True(Shown("ChangPassWord_Group"));
			Assert.Equal(pass, Me.UserPassWord);

			// Only the old and re-entered fields are typed again; the new one is still "new1", so
			// the two do not match.
			g.Do("type Input_OldPW " + pass, "type Input_RePW new2");
			Assert.Contains("[tips] 两次输入的新密码不一致！", g.Do("click Bt_SavePW"));
			Assert.True(Shown("ChangPassWord_Group"));
			Assert.Equal(pass, Me.UserPassWord);
		}
	}

	[Fact]
	public void ExchangeCode_UsedOne_Message()
	{
		using (Game g = InRoom())
		{
			g.Do("click Bt_Info", "click Bt_ExchangeCode", "answer MOTO2026A", "click Bt_ExchangeCode");
			// A code works once; the second answer is refused. J29 may therefore find this code
			// already used.
			Assert.Contains("[tips] 该兑换码已被使用！", g.Do("answer MOTO2026A"));
		}
	}

	[Fact]
	public void Leaderboard_OwnEntry_RedInTheListItsPlaceOnTheLastLine_NoneOnAnotherTabOrUnfetched()
	{
		using (Game g = InRoom())
		{
			// 110000 points place the player beyond page 1, so row 5 names the player with no
			// place.
			SpendAllCoins(g);
			g.Do("click Bt_Leaderboard", "click Tab_Points");
			string nick = Me.UserNickName;
			Assert.Equal(nick, Game.Text("Champ_Group/Row5/NickName"));
			Assert.Equal(string.Empty, Game.Text("Champ_Group/Row5/Pos"));

			// 110000 points list the player among the real players, in red.
			g.Do("click Bt_NextPage");
			// Exactly one row on page 2 holds the player's nickname.
			int row = Enumerable.Range(0, 5).Single(i => Game.Text("Champ_Group/Row" + i + "/NickName") == nick);
			Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(i == row ? Color.red : Color.white, Game.Get<UILabel>("Champ_Group/Row" + i + "/NickName").color));
			Assert.Equal(string.Empty, Game.Text("Champ_Group/Row5/NickName"));

			// Back on the first page, the last line gives that place.
			g.Do("click Bt_PrePage");
			// Row r on page 2 is place r + 6, e.g. row 2 gives "8".
			Assert.Equal((row + 6).ToString(), Game.Text("Champ_Group/Row5/Pos"));

			// No time yet: straight from the player's row, the fastest-time tab gives no place.
			g.Do("click Bt_NextPage", "click Tab_Speed");
			Assert.Equal(nick, Game.Text("Champ_Group/Row5/NickName"));
			Assert.Equal(string.Empty, Game.Text("Champ_Group/Row5/Pos"));
			Assert.Equal("00:00:00", Game.Text("Champ_Group/Row5/Mark"));

			// The player's own rank not fetched: the list without a line of the player's.
			using (new FailingServer("getmyrank"))
			{
				FailingServer.Use();
				// Reopening the leaderboard fetches the lists again, this time without the
				// player's rank.
				g.Do("key Escape", "click Bt_Leaderboard");
				Assert.Equal("风驰电掣", Game.Text("Champ_Group/Row0/NickName"));
				Assert.Equal(string.Empty, Game.Text("Champ_Group/Row5/NickName"));
			}
		}
	}

	[Fact]
	public void Purchases_FirstChargeAndRechargeCoins_AskToPayAndStayUnpaid()
	{
		// Game() puts the unpaid billing back, so each payment is asked for and nothing is
		// granted.
		using (Game g = new Game())
		{
			g.Login();
			Assert.Contains("[pay] " + MobileMmUnionPayCode.FIRSTCHARGE, g.Do("click Bt_FirstChargeBuy"));
			Assert.True(Shown("FirstCharge"));
			// The first-charge key stays unset and coins stay at 100.
			Assert.False(PlayerPrefs.HasKey(GlobalVariables.FirstChargeKey));

			g.Do("click Bt_FirstChargeClose", "click Bt_Shop", "click Bt_CzRight");
			Assert.Contains("[dialog] 购买金币 | 15元可购得150金币", g.Do("click Bt_Cz5"));
			string said = g.Do("answer 购买", "wait 2");
			Assert.Contains("[pay] " + MobileMmUnionPayCode.COINS150, said);
			Assert.Equal(100, Me.UserCoins);
			Assert.True(Shown("Store_Group"));
		}
	}
}
