/*
 * Exercises the Home scene: the run of chest, missions window, gift and level details on arrival,
 * the bottom bar windows, missions, statistics, the shop, level details and play, and the gift.
 * Home starts a fresh game, zeroes the chest's static star counters, writes four passed levels
 * with nine stars already counted, lets the test change the save before SaveData, and loads Home.
 * Those counters are static, so without the reset they would carry over from the previous test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
	// A save with four passed levels (nine stars, all counted by the chest), then Home.
	static void Home(Action<DataSaver> change = null)
	{
		Game.Start();
		ChestRewardController.previousStars = ChestRewardController.currentStars = 0;
		DataSaver save = DataSaver.instance;
		save.passedLevelsStars[0] = new List<int> { 3, 2, 3, 1 };
		save.completedLevels = 4;
		save.allStars = save.savedAllStars = 9;
		// The change runs before SaveData, so Home reads the edited save.
		change?.Invoke(save);
		save.SaveData();
		Game.Cmd("scene Home");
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
	public void FreshSaveStartsLevel1AsTheTutorial()
	{
		Game.Start();
		Assert.Equal("Level1", SceneManager.GetActiveScene().name);
		Assert.Equal(1, GameObject.Find("LevelData").GetComponent<LevelData>().LevelInt);
	}

	[Fact]
	public void PassedLevelsRunChestMissionWindowGiftThenLevelDetails()
	{
		Home(s => s.currMissionCounter = 5);
		Host.Run(2);
		// The chest texts across these tests fit item steps of 3, 5, 7 and 9 stars: nine stars
		// pass 3 and 5 and leave 1 of 7.
		Assert.Equal("1/7", Text("ChestStars"));
		Assert.True(Active("BotWindow"));
		Assert.Equal("Missions", Text("BotWindowTitle"));
		Assert.True(Host.Find("Gift").GetComponent<GiftScript>().isActive);
		// Level details wait until the bot window is closed, then open the next level, 5 after
		// four passed.
		Assert.False(Active("LevelDetails"));
		Game.Cmd("click BotWindowClose");
		Host.Run(1);
		Assert.True(Active("LevelDetails"));
		Assert.Equal("Level 5", Text("LevelNumber"));
	}

	[Fact]
	public void TutorialAfterTwoLevelsOpensLevel3()
	{
		// completedLevels stays 4 from Home, yet two passed levels make Level 3 the one opened.
		Home(s => s.passedLevelsStars[0] = new List<int> { 3, 3 });
		Host.Run(2);
		Assert.Equal("Level 3", Text("LevelNumber"));
	}

	[Fact]
	public void ChestUnlocksItsItemAtTheThresholdAndCarriesTheRestOver()
	{
		// One saved star plus three new ones: the text starts at 1/3, the first item,
		// equipments[0][8], unlocks and is saved, and savedAllStars becomes 4, which reads 1/5
		// against the next step.
		Home(s =>
		{
			s.allStars = s.savedAllStars = 1;
			ChestRewardController.currentStars = 3;
		});
		Host.Run(1);
		Assert.Equal("1/3", Text("ChestStars"));
		Host.Run(5);
		Assert.Equal(1, DataSaver.instance.equipments[0][8]);
		Assert.StartsWith("3,0,0,0,0,0,0,0,1,-1;", PlayerPrefs.GetString("equipments"));
		Assert.Equal(4, DataSaver.instance.savedAllStars);
		Host.Run(3);
		Game.Cmd("click ChestButton");
		Host.Run(3);
		Assert.Equal("1/5", Text("ChestStars"));
		Assert.True(Active("LevelDetails"));
	}

	[Fact]
	public void ChestThresholdsCountFromThePreviousItem()
	{
		Home(s => s.allStars = 17);
		Host.Run(1);
		Assert.Equal("2/9", Text("ChestStars"));
		// 17 stars minus 3, 5 and 7 leave 2 of 9; fillAmount is the same fraction, checked to
		// three decimals.
		Assert.Equal(2f / 9f, Host.Find("ChestBar").GetComponent<Image>().fillAmount, 3);
	}

	// The thresholds add up to 96: the last item unlocks and is collected, and past it the bar stays
	// full while Home goes on.
	[Fact]
	public void ChestPastItsLastItemStaysFull()
	{
		// 94 saved plus 2 new reach the 96 total, unlocking the last item, equipments[3][9].
		Home(s =>
		{
			s.allStars = s.savedAllStars = 94;
			ChestRewardController.currentStars = 2;
		});
		Host.Run(9);
		Assert.Equal(1, DataSaver.instance.equipments[3][9]);
		Game.Cmd("click ChestButton");
		Host.Run(3);
		Assert.True(Active("LevelDetails"));

		// A second Home call starts another fresh game; at 100 stars the bar reads full at 25/25
		// and Home still opens level details.
		Home(s => s.allStars = s.savedAllStars = 100);
		Host.Run(2);
		Assert.Equal("25/25", Text("ChestStars"));
		Assert.True(Active("LevelDetails"));
	}

	[Fact]
	public void BottomWindowOpensSwitchesAndClosesWithItsTitles()
	{
		Home();
		Host.Run(2);
		Game.Cmd("click TravelsButton");
		Assert.True(Active("Travels"));
		Assert.Equal("Travels", Text("BotWindowTitle"));
		Game.Cmd("click StatisticsButton");
		Assert.False(Active("Travels"));
		Assert.True(Active("Statistics"));
		Assert.Equal("Statistics", Text("BotWindowTitle"));
		Game.Cmd("click StatisticsButton");
		Assert.False(Active("BotWindow"));
		Game.Cmd("click MissionsButton");
		Assert.Equal("Missions", Text("BotWindowTitle"));
		Game.Cmd("click BotWindowClose");
		Host.Run(1);
		Assert.False(Active("BotWindow"));
		Assert.False(Host.Find("BotBar").GetComponent<CallBotWindow>().WindowOn);
	}

	[Fact]
	public void CompleteMissionPaysItsRewardAndTheNextBecomesCurrent()
	{
		Home(s => s.currMissionCounter = 7);
		Host.Run(2);
		// A counter of 7 against a goal of 5 is shown clamped at 5/5 with a full bar.
		Assert.Equal("5/5", Text("Mission1/Row/Counter"));
		Assert.Equal(1f, Host.Find("Mission1/Row/Progress").GetComponent<Scrollbar>().size);
		float coins = DataSaver.instance.coins;
		Game.Cmd("click Collect1");
		Host.Run(3);
		// Collecting pays 100 coins and saves the next mission index; after reopening, mission 1
		// is gone, mission 2 starts at 0/10 and is opaque, and later rows are half-faded.
		Assert.Equal(coins + 100, DataSaver.instance.coins);
		Assert.Equal(2, DataSaver.instance.currMission);
		Assert.Equal("2", PlayerPrefs.GetString("currMission"));
		Game.Cmd("click BotWindowClose");
		Host.Run(1);
		Game.Cmd("click CloseDetails");
		Game.Cmd("click MissionsButton");
		Host.Run(2);
		Assert.False(Active("Mission1"));
		Assert.Equal("0/10", Text("Mission2/Row/Counter"));
		Assert.Equal(1f, Host.Find("Mission2/Row").GetComponent<CanvasGroup>().alpha);
		Assert.Equal(0.5f, Host.Find("Mission3/Row").GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void StatisticsShowClampedTotalsRatiosAndCounts()
	{
		Home(s =>
		{
			s.totalShoots = 5;
			s.totalGoals = 7;
			s.topCornerGoals = 8;
			s.poleHits = 2;
			s.currMission = 4;
			s.equipments[0][1] = 2;
			s.equipments[2][9] = 2;
		});
		Host.Run(2);
		Game.Cmd("click StatisticsButton");
		// Shots and goals are raised to the largest count, the 8 top-corner goals, so goals read
		// 100% and 2 pole hits are 2/8 = 25%.
		Assert.Equal("8", Text("ShotsValue"));
		Assert.Equal("8", Text("GoalsValue"));
		Assert.Equal("100%", Text("GoalsPercent"));
		Assert.Equal("25%", Text("PoleHitsPercent"));
		// Mission 4 as current means 3 done of 9, 33%; four passed levels of 10 give 40%.
		Assert.Equal("3/9", Text("MissionsValue"));
		Assert.Equal("33%", Text("MissionsPercent"));
		Assert.Equal("2/40", Text("ItemsValue"));
		Assert.Equal("4/10", Text("LevelsValue"));
		Assert.Equal("40%", Text("LevelsPercent"));
	}

	[Fact]
	public void ShopPreviewsBuysEquipsAndRefusesWithoutCoins()
	{
		Home();
		Host.Run(2);
		Game.Cmd("click ShopButton");
		Assert.Contains("AdinCube: interstitial shown", Host.Logs);
		Game.Cmd("click ShopItem2");
		Assert.True(Active("BuyPanel"));
		Assert.Equal("150", Text("Price"));
		// Buying item 2 for 150 of 200 coins leaves 50, saved at once; the bought item gets 3 and
		// the one equipped before drops to 2.
		Game.Cmd("click BuyButton");
		List<int> shirts = DataSaver.instance.equipments[0];
		Assert.Equal(50, DataSaver.instance.coins);
		Assert.Equal(new[] { 2, 0, 3 }, shirts.Take(3));
		Assert.Equal("50", PlayerPrefs.GetString("coins"));
		Game.Cmd("click ShopItem5");
		Game.Cmd("click BuyButton");
		// The no-coins window opens and the 50 coins stay unpaid.
		Assert.True(Active("NoCoinsWindow"));
		Assert.Equal(50, DataSaver.instance.coins);
		Game.Cmd("click ShopItem0");
		// Choosing an owned item moves the 3 back to it, and the list keeps a single 3.
		Assert.Equal(new[] { 3, 0, 2 }, shirts.Take(3));
		Assert.Single(shirts, v => v == 3);
		Assert.Equal("Checked", Host.Find("ShopItem0/Mark").GetComponent<Image>().sprite.name);
		Game.Cmd("click ShopBack");
		Assert.False(Active("ShopPanel"));
		Assert.StartsWith("3,0,2", PlayerPrefs.GetString("equipments"));
	}

	[Fact]
	public void NoEnterAdWhenAdsAreOff()
	{
		Home(s => s.adsOff = true);
		Host.Run(2);
		Host.Logs.Clear();
		Game.Cmd("click ShopButton");
		Assert.DoesNotContain("AdinCube: interstitial shown", Host.Logs);
	}

	[Fact]
	public void LevelDetailsShowTheLevelAndPlayLoadsLevel1WithItsData()
	{
		Home();
		Host.Run(2);
		Game.Cmd("click MapLevel6");
		Assert.Equal("Score Goals", Text("ModeTitle"));
		Assert.Equal("Level 6", Text("LevelNumber"));
		Assert.Equal("7", Text("GoldReq"));
		Assert.Equal("50", Text("GoldRew"));
		Assert.Equal("1", Text("Cost"));
		// The map is moved before playing; back on Home its position is restored.
		Game.Cmd("move MapContent 0 -700 0");
		Game.Cmd("click PlayButton");
		Host.Run(2);
		// Level 6 plays in the Level1 scene; LevelData carries its number, timer flag and shots.
		Assert.Equal("Level1", SceneManager.GetActiveScene().name);
		LevelData data = GameObject.Find("LevelData").GetComponent<LevelData>();
		Assert.Equal(6, data.LevelInt);
		Assert.True(data.IsTimer);
		Assert.Equal(30, data.MaxShots);
		Game.Cmd("scene Home");
		Host.Step();
		Assert.Equal(-700f, Host.Find("MapContent").transform.localPosition.y);
	}

	[Fact]
	public void PlayWithoutHeartsOpensTheResetLivesWindow()
	{
		Home(s => s.hearts = 0);
		Host.Run(2);
		Game.Cmd("click MapLevel7");
		Game.Cmd("click PlayButton");
		Host.Run(1);
		Assert.True(Active("ResetLives"));
		// With no hearts Play opens ResetLives and stays on Home.
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Game.Cmd("click ResetLivesClose");
		Host.Run(1);
		Assert.False(Active("ResetLives"));
	}

	[Fact]
	public void TournamentIsPlayableOnlyAsTheNextLevel()
	{
		Home();
		Host.Run(2);
		Game.Cmd("click MapLevel10");
		Assert.True(Active("TournamentLocked"));
		Assert.False(Active("TournamentOpen"));
		// Level 10 opens only as the next level: with 4 completed it shows locked, with 9 it shows
		// Play.
		DataSaver.instance.completedLevels = 9;
		Game.Cmd("click MapLevel10");
		Assert.Equal("Tournament", Text("ModeTitle"));
		Assert.True(Active("TournamentPlay"));
		Assert.False(Active("TournamentLocked"));
	}

	[Fact]
	public void GiftAtItsLevelPaysOnceAndDoesNotComeBack()
	{
		Home();
		Host.Run(2);
		float coins = DataSaver.instance.coins, diamonds = DataSaver.instance.diamonds;
		Game.Cmd("click Gift");
		Assert.Equal("250", Text("RewardB"));
		Game.Cmd("click RewardCollect");
		Host.Run(2);
		Assert.Equal(coins + 250, DataSaver.instance.coins);
		Assert.Equal(diamonds + 5, DataSaver.instance.diamonds);
		// Coins are saved as soon as the reward is collected; after a restart the gift is gone and
		// the diamonds are kept.
		Assert.Equal(coins + 250 + "", PlayerPrefs.GetString("coins"));
		Assert.False(Active("RewardWindow"));
		Game.Restart();
		Host.Run(1);
		Assert.False(Active("Gift"));
		Assert.Equal(diamonds + 5 + "", Text("DiamondsText"));
	}

	[Fact]
	public void FeedbackOpensTheMailLink()
	{
		Home();
		Game.Cmd("click FeedbackButton");
		Assert.Contains(Host.Logs, l => l.StartsWith("OpenURL: mailto:support@zalrolor.com?subject=FEEDBACK"));
	}
}
