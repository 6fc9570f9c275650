// Jobs J10–J15: the three single-player races, steering, props and pause, played from the console.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	static MotoGameManager Manager
	{
		get { return MotoGameManager.Instance; }
	}

	static BikeController Bike
	{
		get { return Game.Get<BikeController>("PlayerCar"); }
	}

	static bool Result()
	{
		return GameObject.Find("GameResult_Single") != null;
	}

	// Single player, the map (the roads after the first bought by a paying player), the owned moto:
	// the race counts down.
	static string Start(Game game, int map)
	{
		string said = game.Do("click Bt_Single", "click Bt_FirstChargeClose");
		if (map > 0)
		{
			AndroidJavaObject.Billing = new Game.Paying();
			game.Do("click Bt_NextMap", "click Bt_BuyRoads", "answer 确定开启");
			for (int i = 0; i < map; i++)
			{
				game.Do("click Bt_NextMap");
			}
		}
		return said + game.Do("click Bt_Start", "click Bt_Start");
	}

	// A rider watching the screen: tilts toward the road 25 units ahead, `lane` units right of its
	// middle, never more than 0.5 (the bike leans so far that more tilt turns it less).
	internal static string Drive(Game game, Func<bool> done, float lane = 0f, float seconds = 60f)
	{
		string said = "";
		for (int frame = 0; frame < seconds * 30 && !done(); frame += 2)
		{
			said += game.Do("tilt " + Steer(lane).ToString("0.00", CultureInfo.InvariantCulture));
		}
		return said;
	}

	// The bike and the rider on one straight, the rider well before its end.
	static bool Straight(Transform rider)
	{
		Vector3 way = Road(rider.position);
		return way.magnitude > 90f && Road(rider.position + way.normalized * 20f) == way && Road(Bike.transform.position) == way;
	}

	// The leg of the road nearest to a point.
	static Vector3 Road(Vector3 at)
	{
		float offset, lap;
		Vector3 leg;
		Nearest(at, out offset, out lap, out leg);
		return leg;
	}

	// How far the rider is ahead of the bike along the road, and how far to its side.
	static float Ahead(Transform rider)
	{
		float lap, a = Along(rider.position, out lap), d = a - Along(Bike.transform.position, out lap);
		return d > lap / 2 ? d - lap : d < -lap / 2 ? d + lap : d;
	}

	static float Aside(Transform rider)
	{
		return Mathf.Abs(Offset(rider.position) - Offset(Bike.transform.position));
	}

	// The lane a computer rider keeps: AILeft j 2.5 j left of the middle of the road, AIRight j right.
	static float Lane(Transform rider)
	{
		return (rider.name.StartsWith("AILeft") ? -2.5f : 2.5f) * (rider.name[rider.name.Length - 1] - '0');
	}

	// Where a point is on the middle line of the road: how far along it from the first waypoint
	// (and the length of a lap), how far right of it.
	static float Along(Vector3 at, out float lap)
	{
		float offset;
		Vector3 leg;
		return Nearest(at, out offset, out lap, out leg);
	}

	static float Offset(Vector3 at)
	{
		float offset, lap;
		Vector3 leg;
		Nearest(at, out offset, out lap, out leg);
		return offset;
	}

	// The road's waypoints on the ground.
	static Vector3[] Ways()
	{
		return Manager.RoadManager.WayPoints.Select(t => new Vector3(t.position.x, 0f, t.position.z)).ToArray();
	}

	static float Nearest(Vector3 at, out float offset, out float lap, out Vector3 leg)
	{
		Vector3[] w = Ways();
		Vector3 p = new Vector3(at.x, 0f, at.z);
		float best = float.MaxValue, along = 0f;
		offset = lap = 0f;
		leg = Vector3.zero;
		for (int i = 0; i < w.Length; i++)
		{
			Vector3 d = w[(i + 1) % w.Length] - w[i];
			float s = Mathf.Clamp(Vector3.Dot(p - w[i], d.normalized), 0f, d.magnitude);
			if ((w[i] + d.normalized * s - p).magnitude < best)
			{
				best = (w[i] + d.normalized * s - p).magnitude;
				offset = Vector3.Cross(d.normalized, p - w[i]).y;
				along = lap + s;
				leg = d;
			}
			lap += d.magnitude;
		}
		return along;
	}

	static float Steer(float lane)
	{
		Vector3[] w = Ways();
		float lap, ahead = Along(Bike.transform.position, out lap) + 25f;
		int i = 0;
		for (; ahead > (w[(i + 1) % w.Length] - w[i]).magnitude; i = (i + 1) % w.Length)
		{
			ahead -= (w[(i + 1) % w.Length] - w[i]).magnitude;
		}
		Vector3 dir = (w[(i + 1) % w.Length] - w[i]).normalized;
		Vector3 to = w[i] + dir * ahead + new Vector3(dir.z, 0f, -dir.x) * lane - Bike.transform.position;
		Vector3 forward = Bike.transform.forward;
		to.y = forward.y = 0f;
		float angle = Vector3.Angle(forward, to) * (Vector3.Cross(forward, to).y < 0f ? -1f : 1f);
		return Mathf.Clamp(angle / 40f, -0.5f, 0.5f);
	}

	[Fact]
	public void J10_RankedRaceScoresTheTopThree()
	{
		using (Game game = new Game())
		{
			string said = Start(game, 0);
			Assert.Contains("[log] 前三名赛", said);
			Assert.NotNull(GameObject.Find("Road0(Clone)"));
			Assert.Equal(7, Manager.PlayerList.Count);
			Assert.NotNull(GameObject.Find("AILeft3"));
			Assert.NotNull(GameObject.Find("AIRight3"));
			said += game.Do("wait 4");
			int[] at = Enumerable.Range(0, 4).Select(i => said.IndexOf("[audio] CountDown" + i)).ToArray();
			Assert.True(at[0] >= 0 && at[0] < at[1] && at[1] < at[2] && at[2] < at[3]);
			Assert.True(Manager.IsGameStarted);
			// Past the third of its five speed stages (from 3/5 of the top speed) the bike gains a
			// seventh of its top speed a second, not the quarter of the lower stages.
			Drive(game, () => Bike.CurrentSpeed > Bike.MaxSpeed * 0.62f);
			float speed = Bike.CurrentSpeed, time = Time.time;
			Drive(game, () => false, 0f, 0.5f);
			Assert.InRange((Bike.CurrentSpeed - speed) / (Time.time - time), Bike.MaxSpeed / 7f - 2f, Bike.MaxSpeed / 7f + 2f);

			said = Drive(game, () => Bike.UserData.Circle == 1);
			Assert.Equal("圈数:2/2", Game.Text("Label_CirecleNum"));
			Assert.StartsWith("名次:", Game.Text("Label_RandIndex"));
			Assert.NotEqual("00:00:00", Game.Text("Label_UseTime"));
			Assert.True(int.Parse(Game.Text("Label_Speed")) > 0);
			said = game.Do("show");
			Assert.Contains("Playing_Group/LastTimeTishi text=\"最后一圈\"", said);
			Assert.Contains("[audio] LastLab", game.Output);

			Drive(game, Result);
			int rank = Bike.FinalRankIndex;
			Assert.InRange(rank, 1, 3);
			int points = new[] { 300, 200, 100 }[rank - 1];
			Assert.Equal(new[] { 1f, 0.666f, 0.333f }[rank - 1], Game.Get<UISlider>("GameResult_Single/Star").sliderValue);
			Assert.Equal(points.ToString(), Game.Text("Label_TrainMark"));
			Assert.Equal(5000 + points, Manager.GetPlayerMark());
			Assert.Equal((1000000 / (int)Bike.UserData.UseTime).ToString(), Game.Text("Label_CurrentMark"));
			int seconds = Mathf.CeilToInt(Bike.UserData.UseTime);
			Assert.Equal((seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00"), Game.Text("Label_UsedTime"));
		}
	}

	[Fact]
	public void J11_NoContactRaceRewardsOnlyARaceThatTouchesNoWall()
	{
		using (Game game = new Game())
		{
			Assert.Contains("[log] 无损赛", Start(game, 1));
			Assert.Single(Manager.PlayerList);
			game.Do("wait 4");
			Assert.DoesNotContain("[vibrate]", Drive(game, Result));
			// The map's 800 driven within the first lap.
			Assert.InRange(Bike.UserData.TotalDistance, 800f, 830f);
			Assert.Equal(0, Bike.UserData.Circle);
			Assert.Equal("UI_JS_Win", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal("350", Game.Text("Label_TrainMark"));
			Assert.Equal(5350, Manager.GetPlayerMark());

			// Again, brushing the right-hand wall off the start: the distance is driven, the reward lost.
			game.Do("click Bt_Restart", "wait 4", "tilt 0.5", "wait 1");
			Assert.Contains("[vibrate]", Drive(game, Result));
			Assert.True(Bike.UserData.TotalDistance >= 800f);
			Assert.Equal("UI_JS_Lose", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal("0", Game.Text("Label_TrainMark"));
			Assert.Equal(5350, Manager.GetPlayerMark());
		}
	}

	[Fact]
	public void J12_OvertakeRaceIsWonByTheLeadAndLostAtTheLastLap()
	{
		using (Game game = new Game())
		{
			Assert.Contains("[log] 超越对手赛", Start(game, 2));
			Assert.Equal(2, Manager.PlayerList.Count);
			PlayerInfo other = Manager.PlayerList[0].GetComponent<AIController>().UserData;
			game.Do("wait 4");
			Drive(game, Result);
			// The map's lead of 100 over the opponent ends the race before its laps are done.
			Assert.InRange(Bike.UserData.TotalDistance - other.TotalDistance, 100f, 110f);
			Assert.InRange(Bike.UserData.Circle, 0, 1);
			Assert.Equal("UI_JS_Win", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal("400", Game.Text("Label_TrainMark"));
			Assert.Equal(5400, Manager.GetPlayerMark());

			// Again without steering: the bike scrapes along the walls and its two laps end behind.
			game.Do("click Bt_Restart", "tilt 0");
			other = Manager.PlayerList[0].GetComponent<AIController>().UserData;
			for (int i = 0; i < 30 && !Result(); i++)
			{
				game.Do("wait 5");
			}
			Assert.Equal(2, Bike.UserData.Circle);
			Assert.True(Bike.UserData.TotalDistance - other.TotalDistance < 100f);
			Assert.Equal("UI_JS_Lose", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal(5400, Manager.GetPlayerMark());
		}
	}

	static float Turned(Game game, params string[] lines)
	{
		float before = Bike.transform.eulerAngles.y;
		game.Do(lines);
		return (Bike.transform.eulerAngles.y - before + 540f) % 360f - 180f;
	}

	[Fact]
	public void J13_SteeringByTiltOrTouchButtons()
	{
		using (Game game = new Game())
		{
			Start(game, 0);
			game.Do("wait 4.5");
			Assert.Null(GameObject.Find("Bt_Left"));
			Assert.InRange(Turned(game, "tilt -0.3", "wait 0.5"), -60f, -20f);
			Assert.InRange(Turned(game, "tilt 0.3", "wait 0.3"), 15f, 45f);

			string said = game.Do("tilt 0", "click Bt_ControlType");
			Assert.Contains("[dialog] 切换操作方式 | 您当前的操作方式是[重力感应],是否立即切换成[触屏]操作方式? | 切换 / 不切换", said);
			Assert.True(Manager.IsGamePause);
			game.Do("answer 切换");
			Assert.False(Manager.IsGamePause);
			Assert.False(MotoSetting.GetGameControl());
			Assert.Equal("UI_Game_ChuPing", Game.Get<UISprite>("Bt_ControlType").spriteName);
			// Tilting no longer steers; the touch buttons do.
			Assert.InRange(Turned(game, "tilt 0.4", "wait 0.3"), -1f, 1f);
			Assert.InRange(Turned(game, "press Bt_Left", "wait 0.4", "release Bt_Left"), -60f, -15f);

			// Held right until the bike points 60° off the road: the wrong-way hint.
			said = game.Do("wait 1", "press Bt_Right", "wait 1.5");
			Assert.Contains("[anim] WrongWay", said);
			Assert.NotNull(GameObject.Find("LastTurnDirectTishi"));
			game.Do("release Bt_Right");
		}
		using (Game game = new Game(keepPrefs: true))
		{
			// The next race starts with touch control.
			Start(game, 0);
			Assert.NotNull(GameObject.Find("Bt_Left"));
			Assert.Equal("UI_Game_ChuPing", Game.Get<UISprite>("Bt_ControlType").spriteName);
		}
	}

	[Fact]
	public void J14_PropsInTheRace()
	{
		using (Game game = new Game())
		{
			Start(game, 0);
			game.Do("wait 4");
			// The prop box in the middle of the first straight gives a random prop; the prop button fires it.
			Drive(game, () => GameObject.Find("Bt_Prop") != null, 0f, 5f);
			string sprite = Game.Get<UISlicedSprite>("Bt_Prop/Sprite_Prop").spriteName;
			Assert.Matches("^UI_Skill_0[1-4]$", sprite);
			string said = game.Do("click Bt_Prop");
			Assert.Null(GameObject.Find("Bt_Prop"));
			string[] fired = { @"\[audio\] SpeedUp", "小火箭|SmallMissile", "大火箭|BigMissile", "地雷|LandMine" };
			Assert.Matches(fired[sprite[sprite.Length - 1] - '1'], said + game.Do("show"));

			// The speed strip at the start of the back straight: past the top speed for three seconds.
			Func<bool> boosted = () => GameObject.Find("PlayerCar/Effect_Speed") != null;
			Drive(game, () => !boosted(), 0f, 10f);
			said = Drive(game, boosted, 0f, 8f);
			Assert.Contains("[audio] SpeedUp", said);
			game.Do("tilt 0");
			Assert.True(Bike.CurrentSpeed > Bike.MaxSpeed * 1.2f);
			float start = Time.time;
			Drive(game, () => !boosted(), 0f, 4f);
			Assert.InRange(Time.time - start, 2.8f, 3.2f);
			Assert.InRange(Bike.CurrentSpeed, 0f, Bike.MaxSpeed + 1f);
		}
	}

	[Fact]
	public void J14_PropBarBuysWithHonourPointsAndItsMissilesAndMineHitTheRiders()
	{
		using (Game game = new Game())
		{
			Start(game, 0);
			game.Do("wait 4");
			// None owned: the buy box, five at a time, the race paused; bought with honour points.
			game.Do("click Bt_DJ2");
			Assert.True(Manager.IsGamePause);
			Assert.Equal("烈火飞弹", Game.Text("Label_PropName"));
			Assert.Equal("1500积分", Game.Text("Label_PropPrice"));
			game.Do("click Bt_Buy");
			Assert.Null(GameObject.Find("StoreBox"));
			Assert.False(Manager.IsGamePause);
			Assert.Equal("5", Game.Text("Label_DJCount2"));
			game.Do("click Bt_DJ3", "click Bt_Buy", "click Bt_DJ4", "click Bt_Buy");
			Assert.Equal(5000 - 1500 - 1000 - 1000, Manager.GetPlayerMark());

			// Held back by the wall, the riders pull away: the big missile homes in on one ahead.
			Transform[] riders = Manager.PlayerList.Where(r => r.name.StartsWith("AI")).Select(r => r.transform).ToArray();
			game.Do("tilt 0.5");
			for (int i = 0; i < 10 && !riders.Any(r => Ahead(r) > 70f); i++)
			{
				game.Do("wait 0.5");
			}
			string said = game.Do("click Bt_DJ3") + Drive(game, () => false, 0f, 1.5f);
			Assert.Contains("[log] 大火箭撞到AI了！！！！！！", said);
			Assert.Contains("[audio] MissileExplosion", said);

			// On a straight behind a rider, in its lane: the small missile follows the road into it.
			said = "";
			for (int i = 0; i < 6 && !said.Contains("[log] 小火箭撞到AI了！！！！！！"); i++)
			{
				Transform next = riders.Where(r => Ahead(r) > 15f).OrderBy(Ahead).First();
				Drive(game, () => Ahead(next) < 15f || Aside(next) < 1f && (Ahead(next) < 150f && Straight(next) || Ahead(next) < 30f), Lane(next), 20f);
				if (Ahead(next) >= 15f)
				{
					said = game.Do("click Bt_DJ2") + Drive(game, () => false, Lane(next), 1f);
				}
			}
			Assert.Contains("[log] 小火箭撞到AI了！！！！！！", said);

			// In the lane of a rider behind, on a straight: a mine dropped under the bike stops it.
			Drive(game, () => riders.Any(r => Ahead(r) < -5f), 0f, 10f);
			Transform last = riders.Where(r => Ahead(r) < -5f).OrderBy(r => -Ahead(r)).First();
			Drive(game, () => Mathf.Abs(Offset(Bike.transform.position) - Lane(last)) < 0.5f && Road(Bike.transform.position).magnitude > 90f, Lane(last), 10f);
			said = game.Do("click Bt_DJ4");
			said += Drive(game, () => said.Contains("[log] 地雷撞到AI了"), Lane(last), 10f);
			Assert.Contains("[log] 地雷撞到AI了！！！！！！", said);
			Assert.Contains("[audio] LandMineExplosion", said);
			Assert.Equal(4, Manager.GetPropNum(2));
			Assert.Equal(4, Manager.GetPropNum(3));
		}
	}

	[Fact]
	public void TooFewHonourPointsForTheBuyBoxAskForAPaymentThatBuysNothing()
	{
		using (Game game = new Game())
		{
			Start(game, 0);
			game.Do("wait 4", "click Bt_DJ2");
			// Held, the add button counts on past what 5000 honour points pay for.
			game.Do("press Bt_Add", "wait 2.5", "release Bt_Add");
			int count = int.Parse(Game.Text("Label_PropCount"));
			Assert.True(count * 300 > 5000);
			Assert.Equal(count * 300 + "积分", Game.Text("Label_PropPrice"));
			game.Do("press Bt_Minus", "release Bt_Minus");
			Assert.Equal((count - 1).ToString(), Game.Text("Label_PropCount"));

			string said = game.Do("click Bt_Buy");
			Assert.Contains("[dialog] 荣誉分不足？ | 抱歉，您目前的荣誉分不足，此道具需要" + (count - 1) * 300 + "荣誉分", said);
			Assert.Contains("[pay] ", game.Do("answer 购买荣誉分"));
			Assert.Equal(5000, Manager.GetPlayerMark());
			Assert.Equal(0, Manager.GetPropNum(1));
			Assert.NotNull(GameObject.Find("StoreBox"));
			Assert.True(Manager.IsGamePause);

			// Escape closes the box and the race goes on.
			game.Do("key Escape");
			Assert.Null(GameObject.Find("StoreBox"));
			Assert.False(Manager.IsGamePause);
		}
	}

	[Fact]
	public void J15_PauseResumesOrQuitsToMotoSelect()
	{
		using (Game game = new Game())
		{
			Start(game, 0);
			game.Do("wait 5");
			string said = game.Do("key Escape");
			Assert.Contains("[dialog] 退出比赛？ | 游戏暂停中，是否退出比赛？ | 确定退出 / 继续比赛", said);
			Vector3 at = Bike.transform.position;
			string time = Game.Text("Label_UseTime");
			game.Do("wait 1");
			Assert.Equal(at, Bike.transform.position);
			Assert.Equal(time, Game.Text("Label_UseTime"));
			game.Do("answer 继续比赛", "wait 0.5");
			Assert.NotEqual(at, Bike.transform.position);
			Assert.NotEqual(time, Game.Text("Label_UseTime"));

			// The sound button silences the race, and brings it back.
			game.Do("click Bt_Sound");
			Assert.Equal("UI_Game_Sound_0", Game.Get<UISprite>("Bt_Sound").spriteName);
			Assert.False(Manager.mGameAudioControler.IsAllSoundsOn);
			game.Do("click Bt_Sound");
			Assert.Equal("UI_Game_Sound_1", Game.Get<UISprite>("Bt_Sound").spriteName);

			game.Do("key Escape", "answer 确定退出");
			Assert.NotNull(GameObject.Find("ChangeCar_Single_Group"));
			Assert.Null(GameObject.Find("PlayerCar"));
			Assert.Null(GameObject.Find("Road0(Clone)"));
			Assert.False(Manager.IsGameStarted);
		}
	}
}
