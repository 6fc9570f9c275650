// Jobs J8, J9, J16: the single-player map select, moto select and result screens, and the first-charge offer.
using UnityEngine;
using Xunit;

public class SingleMenuTests
{
	// The numbers of the five map cards, the selected one (its picture enlarged) marked with '*'.
	static string Cards()
	{
		// Builds a string such as "3 4 *5 6 7": each card adds a space, then '*' if it is
		// selected, then its label up to the first dot. Trim removes the leading space.
		string s = "";
		for (int j = 0; j < 5; j++)
		{
			// A card counts as selected only when its picture's x scale is exactly 110. Find
			// returns null for a missing card, so the `.transform` access then throws and the test
			// fails.
			bool selected = GameObject.Find("Card" + j + "/Map").transform.localScale.x == 110f;
			// Split('.')[0] keeps the text before the first dot, so "1.xxx" gives "1". A label
			// with no dot gives its whole text.
			s += (selected ? " *" : " ") + Game.Get<UILabel>("Card" + j + "/Label_Map").text.Split('.')[0];
		}
		return s.Trim();
	}

	// Lets the race run until its result screen shows; left alone, the rider finishes last.
	static void Race(Game game)
	{
		// Waits at most 30 rounds of "wait 5" and stops early as soon as the result screen exists.
		for (int i = 0; i < 30 && GameObject.Find("GameResult_Single") == null; i++)
		{
			game.Do("wait 5");
		}
		// Fails here if the race outlasts the waiting budget, instead of failing later on lookups
		// of the result screen.
		Assert.NotNull(GameObject.Find("GameResult_Single"));
	}

	[Fact]
	public void J8_MapSelect()
	{
		using (Game game = new Game())
		{
			string shown = game.Do("click Bt_Single", "show");
			// The first-charge offer, with the single-player item, over five cards from map 1.
			Assert.Contains("UI Root/FirstCharge/OneThousandPoints", shown);
			Assert.DoesNotContain("FirstCharge/TenCoins", shown);
			Assert.Contains("Card0/Label_Map text=\"1.晨曦海岸\"", shown);
			Assert.DoesNotContain("Card0/Sprite (UI_Lock_Ico)", shown);
			Assert.Contains("Card1/Sprite (UI_Lock_Ico)", shown);
			// Cards() reads the live scene, so the selection mark comes from the picture scale,
			// not from the shown text.
			Assert.Equal("*1 2 3 4 5", Cards());
			Assert.Contains("Label_Mission text=\"跑完2圈，进入前三名即可过关\"", shown);
			Assert.Contains("Label_Best text=\"最好成绩:未完成\"", shown);
			Assert.Contains("Label_PlayerMark text=\"5000\"", shown);

			// The offer is closed first because it covers the cards. Picking Card4 (map 5) moves
			// map 5 to the middle position, so the cards read 3 to 7.
			game.Do("click Bt_FirstChargeClose", "click Card4/Sprite (UI_Map_Box)");
			Assert.Null(GameObject.Find("FirstCharge"));
			Assert.Equal("3 4 *5 6 7", Cards());
			// The three medal values and the mission now follow map 5.
			Assert.Equal("110", Game.Text("Label_Gold"));
			Assert.Equal("130", Game.Text("Label_Silver"));
			Assert.Equal("150", Game.Text("Label_Copper"));
			Assert.Equal("行驶850米，全程不碰撞护栏即可过关", Game.Text("Label_Mission"));

			// Next followed by Previous gives the same view, so each button moves the selection by
			// one map.
			game.Do("click Bt_NextMap", "click Bt_PreMap");
			Assert.Equal("3 4 *5 6 7", Cards());
			// Four steps back from map 5 reach map 1, which is unlocked, so Start leads to the
			// moto screen.
			game.Do("click Bt_PreMap", "click Bt_PreMap", "click Bt_PreMap", "click Bt_PreMap", "click Bt_Start");
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group"));
		}
	}

	[Fact]
	public void J9_MotoSelect()
	{
		using (Game game = new Game())
		{
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_Start");
			Assert.Equal("疾风GT-125", Game.Text("Label_MotoName"));
			Assert.Equal("UI_Moto_Logo_01", Game.Get<UISprite>("Logo_Moto0").spriteName);
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group/Bt_Start"));

			// A swipe to the left slides to the next moto, locked and for sale.
			game.Do("drag 400 200 100 200", "wait 1");
			// Motos sit 800 apart in the list, so moto 1 is at -800 and moto 4 at -3200. Values
			// are compared to one decimal place.
			Assert.Equal(-800f, GameObject.Find("MotoList").transform.localPosition.x, 1);
			Assert.Equal("幽魂DX-450", Game.Text("Label_MotoName"));
			Assert.Equal("7.5 秒", Game.Text("Label_Acceleration"));
			Assert.Equal("140 km", Game.Text("Label_MaxSpeed"));
			Assert.Equal("28", Game.Text("Label_Manipulation"));
			Assert.Equal(0.8f, Game.Get<UISlider>("Slider_Manipulation").sliderValue, 3);
			Assert.Equal("3000荣誉分", Game.Text("Label_TrainingMark"));
			// A logo name ends in 1 while its moto is selected and 0 otherwise, as the Logo_Moto0
			// and Logo_Moto1 checks show.
			Assert.Equal("UI_Moto_Logo_00", Game.Get<UISprite>("Logo_Moto0").spriteName);
			Assert.Equal("UI_Moto_Logo_11", Game.Get<UISprite>("Logo_Moto1").spriteName);
			Assert.NotNull(GameObject.Find("MotoLock"));
			Assert.Null(GameObject.Find("ChangeCar_Single_Group/Bt_Start"));

			// 5000 honour points buy it.
			game.Do("click Bt_BuyMotos");
			// Buying costs the 3000 shown, so 5000 - 3000 = 2000 remain.
			Assert.Equal("2000", Game.Text("ChangeCar_Single_Group/Label_PlayerMark"));
			// An owned moto shows no price.
			Assert.Equal("", Game.Text("Label_TrainingMark"));
			Assert.Null(GameObject.Find("Bt_BuyMotos"));

			// A logo picks a moto; a swipe to the right goes back one.
			game.Do("click Logo_Moto4", "wait 1");
			Assert.Equal("暗影S-1000", Game.Text("Label_MotoName"));
			Assert.Equal(-3200f, GameObject.Find("MotoList").transform.localPosition.x, 1);
			game.Do("drag 100 200 400 200", "wait 1");
			// From moto 4, a swipe to the right selects moto 3.
			Assert.Equal("雷霆ZX-800", Game.Text("Label_MotoName"));

			// Start races the owned moto picked last.
			game.Do("click Logo_Moto1", "click Bt_Start");
			// 140 is the top speed shown for moto 1, so the race uses the moto bought above.
			Assert.Equal(140f, Game.Get<BikeController>("PlayerCar").MaxSpeed);
		}
	}

	[Fact]
	public void J16_SingleResult()
	{
		using (Game game = new Game())
		{
			// The first Start leaves map 1; the second starts the race with the first moto.
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_Start", "click Bt_Start");
			Race(game);
			// Last of seven: the lose mark, no stars, no honour points.
			Assert.Equal("UI_JS_Lose", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal(0f, Game.Get<UISlider>("GameResult_Single/Star").sliderValue);
			Assert.Equal("0", Game.Text("Label_TrainMark"));
			Assert.Equal("0", Game.Text("Label_CurrentMark"));
			// The saved total stays at the starting 5000 because the race earned nothing.
			Assert.Equal(5000, MotoGameManager.Instance.GetPlayerMark());
			string time = Game.Text("Label_UsedTime");
			// The time reads as minutes and seconds under two minutes.
			Assert.Matches("^0[01]:[0-5][0-9]$", time);

			// Next level with road 3 locked offers the roads instead.
			Assert.Contains("[dialog] 开启全部赛道", game.Do("click Bt_NextLevel"));
			game.Do("answer 取消开启");
			// Declining the offer leaves the result screen open.
			Assert.NotNull(GameObject.Find("GameResult_Single"));

			// Back at the maps, the time is the map's best.
			game.Do("click Bt_BackMap");
			// The first finished time becomes the best, so the label is its prefix followed by
			// exactly that time.
			Assert.Equal("最好成绩:" + time, Game.Text("Label_Best"));
		}
	}

	[Fact]
	public void MapCardsStayInTheListAndNextGoesOnFromThePickedMap()
	{
		using (Game game = new Game())
		{
			// Previous on map 1 does not move, because the list has no map before 1.
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_PreMap");
			Assert.Equal("*1 2 3 4 5", Cards());
			// Picking Card2 (map 3) and then Next selects map 4, shown in the middle as 2 to 6.
			game.Do("click Card2/Sprite (UI_Map_Box)", "click Bt_NextMap");
			Assert.Equal("2 3 *4 5 6", Cards());
			// Nine more Nexts select map 13, still in the middle, with 15 the last map shown.
			for (int i = 0; i < 9; i++)
			{
				game.Do("click Bt_NextMap");
			}
			Assert.Equal("11 12 *13 14 15", Cards());
			// Past map 13 the cards stop scrolling at map 15, so the mark moves right within them.
			game.Do("click Bt_NextMap");
			Assert.Equal("11 12 13 *14 15", Cards());
			game.Do("click Bt_NextMap", "click Bt_NextMap");
			Assert.Equal("11 12 13 14 *15", Cards());
			Assert.Equal("领先对手200米即可过关", Game.Text("Label_Mission"));
			// Card1 holds map 12, and picking it centres that map again: 10 to 14.
			game.Do("click Card1/Sprite (UI_Map_Box)");
			Assert.Equal("10 11 *12 13 14", Cards());
			game.Do("click Bt_PreMap");
			Assert.Equal("9 10 *11 12 13", Cards());
		}
	}

	[Fact]
	public void LockedMapsHideStartAndOnlyAPaymentOpensThemAll()
	{
		using (Game game = new Game())
		{
			// Map 2 is locked, so a buy-roads button replaces Start.
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_NextMap");
			Assert.Null(GameObject.Find("Map_Group/Bt_Start"));
			Assert.NotNull(GameObject.Find("Bt_BuyRoads"));

			// With the default billing the payment request is made, but nothing unlocks.
			string said = game.Do("click Bt_BuyRoads", "answer 确定开启");
			Assert.Contains("[dialog] 开启全部赛道", said);
			Assert.Contains("[pay] ", said);
			Assert.Null(GameObject.Find("Map_Group/Bt_Start"));
			Assert.NotNull(GameObject.Find("Card1/Sprite (UI_Lock_Ico)"));
			Assert.False(MotoGameManager.Instance.GetRoadIfEnable(1));

			// Game.Paying makes the next payment succeed, and then roads 0 to 14 all unlock.
			AndroidJavaObject.Billing = new Game.Paying();
			said = game.Do("click Bt_BuyRoads", "answer 确定开启");
			Assert.Contains("[tips] 恭喜您，所有地图已成功购买！", said);
			for (int i = 0; i < 15; i++)
			{
				Assert.True(MotoGameManager.Instance.GetRoadIfEnable(i));
			}
			// Two Nexts from map 1 select map 3, whose config id is 2.
			game.Do("click Bt_NextMap", "click Bt_NextMap");
			Assert.Null(GameObject.Find("Sprite (UI_Lock_Ico)"));
			Assert.Null(GameObject.Find("Bt_BuyRoads"));
			game.Do("click Bt_Start", "click Bt_Start");
			Assert.Equal(2, MotoGameManager.Instance.CurrentMapConfigID);
			Assert.NotNull(GameObject.Find("PlayerCar"));
		}
	}

	[Fact]
	public void TooFewHonourPointsAskForAPaymentAndOnlyAPaymentBuysTheMoto()
	{
		using (Game game = new Game())
		{
			// Moto 3 costs 10000 honour points, and the player holds 5000.
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_Start", "click Logo_Moto3");
			string said = game.Do("click Bt_BuyMotos");
			Assert.Contains("[dialog] 荣誉分不足？ | 抱歉，您目前的荣誉分不足，此道具需要10000荣誉分", said);
			said = game.Do("answer 购买荣誉分");
			Assert.Contains("[pay] ", said);
			Assert.NotNull(GameObject.Find("Bt_BuyMotos"));
			Assert.Equal("5000", Game.Text("ChangeCar_Single_Group/Label_PlayerMark"));
			// Choosing to keep playing makes no payment request.
			Assert.DoesNotContain("[pay]", game.Do("click Bt_BuyMotos", "answer 继续游戏"));

			// 5000 short: 20 coins bring 20000 points, and the moto is bought with them.
			AndroidJavaObject.Billing = new Game.Paying();
			game.Do("click Bt_BuyMotos", "answer 购买荣誉分");
			// 5000 + 20000 - 10000 = 15000 after the paid points buy the moto.
			Assert.Equal("15000", Game.Text("ChangeCar_Single_Group/Label_PlayerMark"));
			Assert.True(MotoGameManager.Instance.GetIfMotoBaught(3));
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group/Bt_Start"));
		}
	}

	[Fact]
	public void ThreeLossesOnTheFirstMapOfferOneTrialOfTheSecondMoto()
	{
		using (Game game = new Game())
		{
			game.Do("click Bt_Single", "click Bt_FirstChargeClose", "click Bt_Start", "click Bt_Start");
			Race(game);
			game.Do("click Bt_Restart");
			Race(game);
			// Two losses are not yet enough for the trial offer.
			Assert.DoesNotContain("[dialog]", game.Do("click Bt_MotoSelect"));
			game.Do("click Bt_Start");
			Race(game);

			string said = game.Do("click Bt_MotoSelect");
			Assert.Contains("[dialog] 试驾 | 恭喜您获取试驾<<幽魂DX-450>>的机会", said);
			Assert.Equal("幽魂DX-450", Game.Text("Label_MotoName"));
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group/Bt_Start"));
			// Declined, Start races the owned moto; three more losses offer the trial again.
			game.Do("answer 下次吧", "click Bt_Start");
			// Declining the trial races owned moto 0, whose top speed is 120.
			Assert.Equal(120f, Game.Get<BikeController>("PlayerCar").MaxSpeed);
			Race(game);
			game.Do("click Bt_Restart");
			Race(game);
			game.Do("click Bt_Restart");
			Race(game);
			Assert.Contains("[dialog] 试驾 | ", game.Do("click Bt_MotoSelect"));
			// The trial races the offered moto, not the owned one.
			game.Do("answer 立即试驾");
			// 140 belongs to moto 1, so the trial race uses it.
			Assert.Equal(140f, Game.Get<BikeController>("PlayerCar").MaxSpeed);
			Race(game);

			said = game.Do("click Bt_MotoSelect");
			Assert.Contains("[dialog] 试驾结束", said);
			game.Do("answer 取消");
			// Cancelling the end-of-trial offer leaves moto 1 unowned.
			Assert.False(MotoGameManager.Instance.GetIfMotoBaught(1));
			// The buy offer comes once.
			Assert.DoesNotContain("[dialog]", game.Do("key Escape", "click Bt_Start"));
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group"));
		}
	}

	[Fact]
	public void FirstChargePaidGivesPointsAndPropsAndIsNotOfferedAgain()
	{
		using (Game game = new Game())
		{
			// Billing is set before entering, so the offer's buy succeeds: points go from 5000 to
			// 6000 and each of the four props to 3.
			AndroidJavaObject.Billing = new Game.Paying();
			game.Do("click Bt_Single", "click Bt_FirstChargeBuy");
			Assert.Null(GameObject.Find("FirstCharge"));
			Assert.Equal("6000", Game.Text("Map_Group/Label_PlayerMark"));
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(3, MotoGameManager.Instance.GetPropNum(i));
			}
		}
		// keepPrefs keeps the saved state, so the paid offer is not shown again.
		using (Game game = new Game(keepPrefs: true))
		{
			game.Do("click Bt_Single");
			Assert.NotNull(GameObject.Find("Map_Group"));
			Assert.Null(GameObject.Find("FirstCharge"));
		}
	}
}
