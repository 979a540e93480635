/*
 * Plays levels through typed commands. Play reaches a level either as the fresh save's tutorial or
 * by writing passed levels and clicking through Home's map; Shot swipes, optionally bounces off
 * the left post, moves the ball to a point, fires a trigger and waits for the shot to settle.
 * Tests often set LevelManager's static counters such as currShoots, totalGoals and LevelInt
 * directly to reach a game end quickly. The checks cover scoring per mode, the continue offer and
 * its price, stars, payouts into the save and the return to Home.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
	// Level 1 is the fresh save's tutorial; other levels start from Home's map after the passed
	// levels' stars (three levels of three unless given).
	static void Play(int level, params int[] passed)
	{
		Game.Start();
		ChestRewardController.previousStars = ChestRewardController.currentStars = 0;
		if (level > 1)
		{
			DataSaver save = DataSaver.instance;
			// An empty list falls back to three three-star levels; completedLevels and both star
			// totals come from whichever list is used, so the chest has nothing pending.
			save.passedLevelsStars[0] = passed.Length > 0 ? new List<int>(passed) : new List<int> { 3, 3, 3 };
			save.completedLevels = save.passedLevelsStars[0].Count;
			save.allStars = save.savedAllStars = save.passedLevelsStars[0].Sum();
			save.SaveData();
			Game.Cmd("scene Home");
			Host.Run(2);
			Game.Cmd("click MapLevel" + level);
			Game.Cmd("click PlayButton");
		}
		Host.Run(2);
	}

	// A swipe, then where the ball went: off a post when asked, then the goal mouth at (x, y), or the
	// miss trigger.
	static void Shot(string trigger, float x = 0, float y = 1, bool post = false)
	{
		Game.Cmd("swipe 540 300 600 1300");
		if (post)
			Game.Cmd("collide Ball_AI PostLeft");
		// InvariantCulture writes 2.5 with a dot under any culture, as the command argument needs.
		Game.Cmd(string.Format(CultureInfo.InvariantCulture, "move Ball_AI {0} {1} 0", x, y));
		Game.Cmd("hit Ball_AI " + trigger);
		Host.Run(1.5f);
	}

	static string Text(string name)
	{
		return Host.Find(name).GetComponent<Text>().text;
	}

	static bool Active(string name)
	{
		return Host.Find(name).activeInHierarchy;
	}

	[Fact]
	public void NormalLevelScoresGoalsUntilItsShotsRunOut()
	{
		Play(1);
		Assert.Equal("5", Text("Shots"));
		Shot("Goal", 2.5f, 2);
		Shot("Goal");
		Shot("Miss");
		Shot("Goal", -3, 0.5f);
		Assert.False(Active("ContinueTimer"));
		Shot("Miss");
		Assert.Equal("3", Text("Points"));
		Assert.Equal("0", Text("Shots"));
		// Five shots give 3 goals; the continue offer appears only when shots reach 0, and after
		// that a swipe no longer moves the ball.
		Assert.True(Active("ContinueTimer"));
		Rigidbody ball = Host.Find("Ball_AI").GetComponent<Rigidbody>();
		ball.velocity = Vector3.zero;
		Game.Cmd("swipe 540 300 600 1300");
		Assert.Equal(Vector3.zero, ball.velocity);
		DataSaver save = DataSaver.instance;
		// Totals: 5 shots, 3 goals, 1 top-corner goal from the (2.5, 2) shot, a best streak of 2
		// from the first two goals, and mission counter 3.
		Assert.Equal(new[] { 5, 3, 1, 2, 3 }, new[] { save.totalShoots, save.totalGoals, save.topCornerGoals, save.bestGoalStreak, save.currMissionCounter });
	}

	[Fact]
	public void WallPostAndRingModesSetTheirProps()
	{
		Play(3);
		Assert.False(Active("GoalKeeper"));
		Assert.InRange(Host.Find("GoalSpotMode").transform.childCount, 22, 23);
		Shot("Goal");
		Host.Run(1);
		// Level 3 hides the keeper and builds 22 or 23 wall spots, a count a goal does not change.
		Assert.InRange(Host.Find("GoalSpotMode").transform.childCount, 22, 23);

		Game.Cmd("scene Home");
		Host.Run(2);
		Game.Cmd("click MapLevel4");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		Assert.False(Active("GoalKeeper"));
		Assert.Equal(0, Host.Find("GoalSpotMode").transform.childCount);
		Shot("Miss", post: true);
		Shot("Goal");
		// Level 4 has no spots; the post hit counts in poleHits, and only the clean goal scores.
		Assert.Equal("1", Text("Points"));
		Assert.Equal(1, DataSaver.instance.poleHits);

		Game.Cmd("scene Home");
		Host.Run(2);
		Game.Cmd("click MapLevel5");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		// Mission 9 with its counter at 0 lets the ring goal's effect on the mission count be
		// checked.
		DataSaver.instance.currMission = 9;
		DataSaver.instance.currMissionCounter = 0;
		Game.Cmd("swipe 540 300 600 1300");
		Game.Cmd("hit Ball_AI Circle1");
		Game.Cmd("hit Ball_AI Circle2");
		Assert.Equal(2, circleScript.multiplicator);
		Assert.Equal("x2", Host.Find("Circle2/Multiplicator").GetComponent<SpriteRenderer>().sprite.name);
		Rigidbody ball = Host.Find("Ball_AI").GetComponent<Rigidbody>();
		Vector3 speed = ball.velocity;
		Game.Cmd("hit Ball_AI NetBACK");
		// Entering the back net halves the velocity; staying keeps x and y at half the first speed
		// and sets z to 0.
		Assert.Equal(speed / 2, ball.velocity);
		Game.Cmd("hit Ball_AI NetBACK Stay");
		Assert.Equal(new Vector3(speed.x / 2, speed.y / 2, 0), ball.velocity);
		Game.Cmd("hit Ball_AI Goal");
		Host.Run(1.5f);
		Assert.Equal("2", Text("Points"));
		Assert.Equal(2, DataSaver.instance.currMissionCounter);
		// Two rings make the goal worth 2 and raise the mission counter by 2; the multiplier then
		// resets to 0, so a plain goal adds nothing.
		Assert.Equal(0, circleScript.multiplicator);
		Shot("Goal");
		Assert.Equal("2", Text("Points"));
	}

	[Fact]
	public void TargetAndBoxModesScorePoints()
	{
		Play(7);
		foreach (Vector2 off in new[] { new Vector2(0, 0), new Vector2(0.4f, 0), new Vector2(0, -0.7f), new Vector2(1, 0) })
		{
			Vector3 target = Host.Find("Diana").transform.position;
			Shot("Goal", target.x + off.x, target.y + off.y);
		}
		// Four shots at the target's centre and three offsets from it total 85 points.
		Assert.Equal("85", Text("Points"));

		Game.Cmd("scene Home");
		Host.Run(2);
		Game.Cmd("click MapLevel9");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		Assert.True(Host.Find("Diana").GetComponent<DianaScript>().DianaMobil);
		Shot("Miss");
		Assert.Contains("playing: DianaMove", Game.Cmd("show Diana"));

		Game.Cmd("scene Home");
		Host.Run(2);
		Game.Cmd("click MapLevel8");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		Assert.Equal(-333, Host.Find("Goal").transform.position.x);
		Transform boxes = Host.Find("BoxInstantiator").transform;
		Assert.Equal(10, boxes.childCount);
		GameObject steel = boxes.GetChild(0).gameObject, top = boxes.GetChild(9).gameObject;
		Game.Cmd("swipe 540 300 600 1300");
		Host.Collide(steel, Host.Find("Ground"));
		Host.Collide(top, Host.Find("Ground"));
		Assert.Equal("25", Text("Points"));
		Game.Cmd("hit Ball_AI Miss");
		Host.Run(1.5f);
		// Level 8 moves the goal and stacks 10 boxes; two boxes hitting the ground give 25 points,
		// and after the shot one box fewer is left.
		Assert.Equal(9, boxes.childCount);
	}

	[Fact]
	public void ContinueSellsShotsAtADoublingPriceAndOpensTheMiniShop()
	{
		Play(2);
		LevelManager.currShoots = 1;
		Shot("Miss");
		// With one shot left a miss opens the offer at 4 diamonds; paying leaves 6 and gives 3
		// shots.
		Assert.Equal("4", Text("ContinueTimer/Cost"));
		Game.Cmd("click Yes");
		Assert.False(Active("ContinueTimer"));
		Assert.Equal(6, DataSaver.instance.diamonds);
		Host.Run(0.5f);
		Assert.Equal("3", Text("Shots"));
		Shot("Goal");
		Shot("Miss");
		Shot("Miss");
		Assert.Equal("8", Text("ContinueTimer/Cost"));
		Game.Cmd("click Yes");
		// The second offer costs 8, double the first; with only 6 diamonds Yes opens the mini shop
		// instead and shots stay 0.
		Assert.Contains("playing: MiniShopIn", Game.Cmd("show ContinueTimer"));
		Assert.Equal(0, LevelManager.currShoots);
		Game.Cmd("click No");
		Assert.True(Active("AfterGame"));
	}

	[Fact]
	public void AfterGameAwardsStarsPaysChestsAndReachesTheHomeChest()
	{
		Play(4);
		float coins = DataSaver.instance.coins;
		LevelManager.currShoots = 3;
		Shot("Goal", post: true);
		Shot("Goal", post: true);
		Shot("Goal", post: true);
		Game.Cmd("click No");
		Host.Run(12);
		foreach (string s in new[] { "Star1", "Star2", "Star3" }) Assert.Equal("StarOn", Host.Find(s).GetComponent<Image>().sprite.name);
		// Three goals from three shots give three stars and 80 coins, and the stars list and
		// completedLevels take in level 4.
		Assert.Equal("80", Text("TotalCoins"));
		Assert.NotEqual(0, Host.Find("Roulette").transform.localEulerAngles.z);
		Assert.Equal(new List<int> { 3, 3, 3, 3 }, DataSaver.instance.passedLevelsStars[0]);
		Assert.Equal(4, DataSaver.instance.completedLevels);
		Game.Cmd("click RouletteCollect");
		Host.Run(8);
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Assert.Equal(coins + 80, DataSaver.instance.coins);
		Host.Run(1);
		// The coins arrive by the time Home has loaded, and savedAllStars reaches 12 once the
		// chest has counted the new stars.
		Assert.Equal(12, DataSaver.instance.savedAllStars);

		// A failed level turns grey and costs its heart; Retry moves one more, then reloads.
		Game.Cmd("click MapLevel5");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		LevelManager.currShoots = 1;
		Shot("Miss");
		Game.Cmd("click No");
		Host.Run(4);
		Assert.Equal("Level Failed", Text("LevelCompleted"));
		Assert.Equal("CopaGris", Host.Find("Copa").GetComponent<Image>().sprite.name);
		// The failed level leaves 4 hearts; Retry takes one more and reloads level 5 with 0
		// points.
		Assert.Equal(4, DataSaver.instance.hearts);
		Game.Cmd("click Retry");
		Host.Run(3);
		Assert.Equal(3, DataSaver.instance.hearts);
		Assert.Equal("0", Text("Points"));
		Assert.Equal(5, LevelManager.LevelInt);
	}

	[Fact]
	public void OneStarPaysOutWithASingleLoadOfHomeAndReachesTheChest()
	{
		Play(3, 1, 1);
		LevelManager.currShoots = 2;
		Shot("Goal");
		Shot("Goal");
		Game.Cmd("click No");
		Host.Run(12);
		Host.Logs.Clear();
		Game.Cmd("click Home");
		Host.Run(15);
		// Two saved stars plus the new one reach the first chest step of 3, and Home is logged
		// only once despite the payout and chest.
		Assert.Single(Host.Logs, l => l.StartsWith("Firebase: screen Home"));
		Assert.Equal(1, DataSaver.instance.equipments[0][8]);
		Assert.StartsWith("3,0,0,0,0,0,0,0,1,", PlayerPrefs.GetString("equipments"));
	}

	[Fact]
	public void GoalAreasComeFromWhereTheBallCrossesTheMouth()
	{
		Play(1);
		LevelManager.currShoots = 99;
		List<Area> areas = new List<Area>();
		System.Action<bool, Area> record = (goal, area) => areas.Add(area);
		// The handler is removed after the shots, since the event is static and would keep
		// recording in later tests.
		GoalDetermine.EventFinishShoot += record;
		Shot("Goal", 0, 1);
		Shot("Goal", 1, 2);
		Shot("Goal", -2, 1);
		Shot("Goal", 3, 0.3f);
		Shot("Goal", -3.3f, 2.2f);
		Shot("Goal", 2, 1.8f);
		Shot("Miss");
		GoalDetermine.EventFinishShoot -= record;
		// Where the ball crosses the mouth picks the area; a miss reports None.
		Assert.Equal(new[] { Area.Normal, Area.Top, Area.Left, Area.Right, Area.CornerLeft, Area.CornerRight, Area.None }, areas);
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 1)]
	[InlineData(2, 2)]
	[InlineData(3, 3)]
	public void TrophyComesFromPointsAgainstTheRequirements(int points, int trophy)
	{
		Play(1);
		LevelManager.totalGoals = points;
		LevelManager.currShoots = 1;
		Shot("Miss");
		Assert.Equal(trophy, Host.Find("GameManagerCanvas").GetComponent<LevelManager>().trophyInt);
	}

	[Fact]
	public void TimerCountsSecondsAndContinueAddsFifteen()
	{
		Play(6);
		int start = LevelManager.currShoots;
		Host.Run(10);
		// On the timer level shots count down one per second, within a second either way.
		Assert.InRange(LevelManager.currShoots, start - 11, start - 9);
		Assert.Equal(LevelManager.currShoots.ToString(), Text("Shots"));
		LevelManager.currShoots = 2;
		Host.Run(2.1f);
		Assert.True(Active("ContinueTimer"));
		Assert.Equal("+15", Text("ContinueTimer/Reward"));
		// At 2 left the offer gives 15 seconds for 18 diamonds; paying from 100 leaves 82.
		Assert.Equal("18", Text("ContinueTimer/Cost"));
		DataSaver.instance.diamonds = 100;
		Game.Cmd("click Yes");
		Assert.Equal(15, LevelManager.currShoots);
		Assert.Equal(82, DataSaver.instance.diamonds);
		Host.Run(16);
		Assert.True(Active("ContinueTimer"));
		Host.Run(17);
		Assert.False(Active("ContinueTimer"));
		// After those 15 seconds the offer returns, and if left unanswered it closes by itself and
		// AfterGame opens.
		Assert.True(Active("AfterGame"));
	}

	[Theory]
	[InlineData(40, "400")]
	[InlineData(41, "410")]
	[InlineData(100, "990")]
	public void ContinuePriceRisesWithTheLevel(int level, string price)
	{
		Play(1);
		LevelManager.LevelInt = level;
		LevelManager.currShoots = 1;
		Shot("Miss");
		// Levels 40 and 41 cost ten diamonds a level, while level 100 gives 990.
		Assert.Equal(price, Text("ContinueTimer/Cost"));
	}

	// Ten flights pay the rounded tenth each; a smaller remainder is paid whole by the next flight,
	// and the eleventh pays what is left and loads the scene once.
	[Theory]
	[InlineData(15)]
	[InlineData(34)]
	[InlineData(64)]
	public void AfterGamePaysRoundedTenthsIntoTheSave(int total)
	{
		Play(1);
		LevelManager.currShoots = 1;
		Shot("Miss");
		Game.Cmd("click No");
		Host.Run(4);
		float coins = DataSaver.instance.coins;
		AfterGameScript after = Host.Find("AfterGame").GetComponent<AfterGameScript>();
		after.totalRecivedCoins = total;
		Host.Logs.Clear();
		// Ten seconds after LoadNextScene the whole total is in the save and Home is logged once.
		after.LoadNextScene(true);
		Host.Run(10);
		Assert.Equal(coins + total, DataSaver.instance.coins);
		Assert.Single(Host.Logs, l => l.StartsWith("Firebase: screen Home"));
	}

	[Fact]
	public void TuningPanelShowsAndAppliesTheKickValues()
	{
		Play(1);
		Assert.Equal("GrassBeach", Host.Find("StageManager").GetComponent<stageManager>().grassMaterial.mainTexture.name);
		Game.Cmd("click TestingButton");
		Assert.Equal("30", Host.Find("TestingPanel/Values/SpeedMax/Field").GetComponent<InputField>().text);
		Host.Find("TestingPanel/Values/SpeedMax/Field").GetComponent<InputField>().text = "40";
		Host.Find("TestingPanel/Values/GKLevel/Field").GetComponent<InputField>().text = "2.7";
		Game.Cmd("click Apply");
		Assert.Equal(40, Host.Find("Ball_AI").GetComponent<Shoot>()._speedMax);
		// SpeedMax shows 30 and takes 40; the keeper level 2.7 is stored as 2.
		Assert.Equal(2, Host.Find("GoalKeeper").GetComponent<GoalKeeperLevel>()._level);
	}
}
