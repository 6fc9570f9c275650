// Jobs J10–J15: the three single-player races, steering, props and pause, played from the console.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	sealed class Paying : IMmBilling
	{
		public bool Pay(string paycode)
		{
			return true;
		}
	}

	static MotoGameManager Manager
	{
		get { return MotoGameManager.Instance; }
	}

	static BikeController Bike
	{
		get { return Game.Get<BikeController>("PlayerCar"); }
	}

	static string Text(string name)
	{
		return Game.Get<UILabel>(name).text;
	}

	static bool Result()
	{
		return GameObject.Find("GameResult_Single") != null;
	}

	// Single player, the map (the roads after the first bought by a paying player), the owned moto:
	// the race counts down.
	static string Start(Game game, int map)
	{
		if (Environment.GetEnvironmentVariable("F2SEED") != null) UnityEngine.Random.seed = int.Parse(Environment.GetEnvironmentVariable("F2SEED"));
		string said = game.Do("click Bt_Single", "click Bt_FirstChargeClose");
		if (map > 0)
		{
			AndroidJavaObject.Billing = new Paying();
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
	static string Drive(Game game, Func<bool> done, float lane = 0f, float seconds = 60f)
	{
		string said = "";
		for (int frame = 0; frame < seconds * 30 && !done(); frame += 2)
		{
			if (Environment.GetEnvironmentVariable("F2DBG") != null) Dbg("s lane " + lane + " tilt " + Steer(lane).ToString("0.00") + " yaw " + ((Bike.transform.eulerAngles.y - Manager.CurrentInstancedRoad.transform.eulerAngles.y + 720) % 360).ToString("0"));
			said += game.Do("tilt " + Steer(lane).ToString("0.00", CultureInfo.InvariantCulture));
		}
		return said;
	}

	static void Dbg(string what)
	{
		BikeController b = Bike;
		Vector3 p = Manager.CurrentInstancedRoad.transform.InverseTransformPoint(b.transform.position);
		System.IO.File.AppendAllText("/tmp/f2/dbg.txt", what + $" t={Time.time:0.00} local=({p.x:0.0},{p.z:0.0}) v={b.CurrentSpeed:0} dist={b.UserData.TotalDistance:0} ais=" + string.Join(",", Manager.PlayerList.Where(g => g != b.gameObject).Select(g => { Vector3 q = Manager.CurrentInstancedRoad.transform.InverseTransformPoint(g.transform.position); return g.name + "(" + q.x.ToString("0.0") + "," + q.z.ToString("0.0") + ")"; })) + "\n");
	}

	// How far the rider is ahead of the bike along the road, and how far to its side.
	static float Ahead(Transform rider)
	{
		return rider.GetComponent<AIController>().UserData.TotalDistance - Bike.UserData.TotalDistance;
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

	// How far right of the middle of the road a point is.
	static float Offset(Vector3 at)
	{
		Vector3[] w = Manager.RoadManager.WayPoints.Select(t => new Vector3(t.position.x, 0f, t.position.z)).ToArray();
		Vector3 p = new Vector3(at.x, 0f, at.z);
		float best = float.MaxValue, offset = 0f;
		for (int i = 0; i < w.Length; i++)
		{
			Vector3 d = w[(i + 1) % w.Length] - w[i];
			float s = Mathf.Clamp(Vector3.Dot(p - w[i], d.normalized), 0f, d.magnitude);
			if ((w[i] + d.normalized * s - p).magnitude < best)
			{
				best = (w[i] + d.normalized * s - p).magnitude;
				offset = Vector3.Cross(d.normalized, p - w[i]).y;
			}
		}
		return offset;
	}

	static float Steer(float lane)
	{
		Vector3[] w = Manager.RoadManager.WayPoints.Select(t => new Vector3(t.position.x, 0f, t.position.z)).ToArray();
		Transform bike = Bike.transform;
		Vector3 p = new Vector3(bike.position.x, 0f, bike.position.z);
		int n = w.Length, seg = 0;
		float best = float.MaxValue, along = 0f;
		for (int i = 0; i < n; i++)
		{
			Vector3 d = w[(i + 1) % n] - w[i];
			float s = Mathf.Clamp(Vector3.Dot(p - w[i], d.normalized), 0f, d.magnitude);
			float off = (w[i] + d.normalized * s - p).magnitude;
			if (off < best)
			{
				best = off;
				seg = i;
				along = s;
			}
		}
		float ahead = along + 25f;
		while (ahead > (w[(seg + 1) % n] - w[seg]).magnitude)
		{
			ahead -= (w[(seg + 1) % n] - w[seg]).magnitude;
			seg = (seg + 1) % n;
		}
		Vector3 dir = (w[(seg + 1) % n] - w[seg]).normalized;
		Vector3 to = w[seg] + dir * ahead + new Vector3(dir.z, 0f, -dir.x) * lane - p;
		Vector3 forward = new Vector3(bike.forward.x, 0f, bike.forward.z);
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

			said = Drive(game, () => Bike.UserData.Circle == 1);
			Assert.Equal("圈数:2/2", Text("Label_CirecleNum"));
			Assert.StartsWith("名次:", Text("Label_RandIndex"));
			Assert.NotEqual("00:00:00", Text("Label_UseTime"));
			said = game.Do("show");
			Assert.Contains("Playing_Group/LastTimeTishi text=\"最后一圈\"", said);
			Assert.Contains("[audio] LastLab", game.Output);

			Drive(game, Result);
			int rank = Bike.FinalRankIndex;
			Assert.InRange(rank, 1, 3);
			int points = new[] { 300, 200, 100 }[rank - 1];
			Assert.Equal(new[] { 1f, 0.666f, 0.333f }[rank - 1], Game.Get<UISlider>("GameResult_Single/Star").sliderValue);
			Assert.Equal(points.ToString(), Text("Label_TrainMark"));
			Assert.Equal(5000 + points, Manager.GetPlayerMark());
			Assert.Equal((1000000 / (int)Bike.UserData.UseTime).ToString(), Text("Label_CurrentMark"));
			int seconds = Mathf.CeilToInt(Bike.UserData.UseTime);
			Assert.Equal((seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00"), Text("Label_UsedTime"));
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
			Assert.Equal("350", Text("Label_TrainMark"));
			Assert.Equal(5350, Manager.GetPlayerMark());

			// Again, brushing the right-hand wall off the start: the distance is driven, the reward lost.
			game.Do("click Bt_Restart", "wait 4", "tilt 0.5", "wait 1");
			Assert.Contains("[vibrate]", Drive(game, Result));
			Assert.True(Bike.UserData.TotalDistance >= 800f);
			Assert.Equal("UI_JS_Lose", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal("0", Text("Label_TrainMark"));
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
			Assert.Equal(0, Bike.UserData.Circle);
			Assert.Equal("UI_JS_Win", Game.Get<UISprite>("Sprite_GotMark").spriteName);
			Assert.Equal("400", Text("Label_TrainMark"));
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
			string[] fired = { "[audio] SpeedUp", "SmallMissile(Clone)", "BigMissile(Clone)", "LandMine(Clone)" };
			Assert.Contains(fired[sprite[sprite.Length - 1] - '1'], said + game.Do("show"));

			// The speed strip at the start of the back straight: past the top speed for a while.
			Dbg("used " + sprite);
			Drive(game, () => false, 0f, 3.2f);
			Dbg("wait");
			said = Drive(game, () => Bike.CurrentSpeed > Bike.MaxSpeed + 10f, 0f, 6f);
			Dbg("strip");
			Assert.Contains("[audio] SpeedUp", said);
			Assert.NotNull(GameObject.Find("PlayerCar/Effect_Speed"));
			Dbg("strip2");
			Drive(game, () => false, 0f, 3.1f);
			Dbg("end");
			Assert.Null(GameObject.Find("PlayerCar/Effect_Speed"));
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
			Assert.Equal("烈火飞弹", Text("Label_PropName"));
			Assert.Equal("1500积分", Text("Label_PropPrice"));
			game.Do("click Bt_Buy");
			Assert.Null(GameObject.Find("StoreBox"));
			Assert.False(Manager.IsGamePause);
			Assert.Equal("5", Text("Label_DJCount2"));
			game.Do("click Bt_DJ3", "click Bt_Buy", "click Bt_DJ4", "click Bt_Buy");
			Assert.Equal(5000 - 1500 - 1000 - 1000, Manager.GetPlayerMark());

			// Behind a rider, in its lane: the small missile follows the road into it.
			Transform[] riders = Manager.PlayerList.Where(r => r.name.StartsWith("AI")).Select(r => r.transform).ToArray();
			string said = "";
			Transform hit = null;
			for (int i = 0; i < 6 && hit == null; i++)
			{
				Transform next = riders.Where(r => Ahead(r) > 3f).OrderBy(r => Ahead(r)).FirstOrDefault();
				Assert.NotNull(next);
				Drive(game, () => Ahead(next) < 3f || Ahead(next) < 40f && Aside(next) < 1f, Lane(next), 20f);
				Dbg("try " + next.name + " ahead " + Ahead(next) + " aside " + Aside(next));
				if (Ahead(next) >= 3f)
				{
					said = game.Do("click Bt_DJ2") + Drive(game, () => false, Lane(next), 0.5f);
					hit = said.Contains("[log] 小火箭撞到AI了") ? next : null;
				}
			}
			Assert.Contains("[audio] MissileExplosion", said);
			Assert.Equal("4", Text("Label_DJCount2"));

			// Past it, a mine dropped under the bike stops it.
			Drive(game, () => Ahead(hit) < -10f && Aside(hit) < 1f, Lane(hit), 20f);
			Dbg("mine " + hit.name + " ahead " + Ahead(hit) + " aside " + Aside(hit));
			said = game.Do("click Bt_DJ4");
			said += Drive(game, () => said.Contains("[log] 地雷撞到AI了"), Lane(hit), 10f);
			Assert.Contains("[log] 地雷撞到AI了！！！！！！", said);
			Assert.Contains("[audio] LandMineExplosion", said);

			// Held back by a wall, the riders pull away: the big missile homes in on the first one it
			// finds ahead.
			game.Do("tilt 0.5");
			for (int i = 0; i < 10 && !riders.All(r => Ahead(r) > 70f); i++)
			{
				game.Do("wait 0.5");
			}
			said = game.Do("click Bt_DJ3") + Drive(game, () => false, 0f, 2f);
			Assert.Contains("[log] 大火箭撞到AI了！！！！！！", said);
			Assert.Equal("4", Text("Label_DJCount3"));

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
			int count = int.Parse(Text("Label_PropCount"));
			Assert.True(count * 300 > 5000);
			Assert.Equal(count * 300 + "积分", Text("Label_PropPrice"));
			game.Do("press Bt_Minus", "release Bt_Minus");
			Assert.Equal((count - 1).ToString(), Text("Label_PropCount"));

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
			string time = Text("Label_UseTime");
			game.Do("wait 1");
			Assert.Equal(at, Bike.transform.position);
			Assert.Equal(time, Text("Label_UseTime"));
			game.Do("answer 继续比赛", "wait 0.5");
			Assert.NotEqual(at, Bike.transform.position);
			Assert.NotEqual(time, Text("Label_UseTime"));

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
