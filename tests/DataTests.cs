/*
 * Checks that the save in DataSaver.instance is written and read back across Game.Restart, that
 * hearts recharge from elapsed time through EnergyManager, and that interstitials follow pause,
 * resume and the adsOff flag. Each test starts a fresh folder, edits the save, calls SaveData and
 * restarts on the same folder, so the next run reads what was written. Energy builds a manager
 * whose clock began secondsAgo before the online time, and Clock turns the top bar's m:ss text
 * into seconds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTests
{
	/// <summary>
	/// A getter, so after each restart it gives whatever instance the restarted game holds, not one
	/// kept from before.
	/// </summary>
	static DataSaver Saver { get { return DataSaver.instance; } }

	static string Shown(string path)
	{
		return Host.Find(path).GetComponent<Text>().text;
	}

	// Three passed levels, so Home stays up instead of starting the tutorial level.
	static void StartPastTutorial()
	{
		Game.Start();
		// Three levels of stars go into the first list; SaveData before the restart makes the next
		// start read them.
		Saver.passedLevelsStars[0].AddRange(new[] { 3, 2, 3 });
		Saver.SaveData();
		Game.Restart();
	}

	static int Shows()
	{
		return Host.Logs.Count(l => l == "AdinCube: interstitial shown");
	}

	// The recharge clock on the top bar, in seconds.
	static int Clock()
	{
		// The whole text must match and seconds must be 00 to 59, so FULL fails the assert; 14:05
		// gives 14 * 60 + 5 = 845.
		Match time = Regex.Match(Shown("TopBar/Lives/RechargeTime"), "^([0-9]+):([0-5][0-9])$");
		Assert.True(time.Success);
		return int.Parse(time.Groups[1].Value) * 60 + int.Parse(time.Groups[2].Value);
	}

	static EnergyManager Energy(int hearts, int secondsAgo)
	{
		// Moving the start back makes the manager see that much time gone: Energy(3, 1200) reads
		// as twenty minutes since the clock began.
		return new EnergyManager(new SerializableDateTime(GlobalDateTime.GetOnlineDateTime().AddSeconds(-secondsAgo)), hearts);
	}

	[Fact]
	public void FirstStartGetsTheDefaultSaveAndChangesSurviveARestart()
	{
		Game.Start();
		Assert.Equal(200, Saver.coins);
		Assert.Equal(5, Saver.hearts);
		Assert.Equal(3, Saver.equipments[0][0]);
		Assert.Equal("200", PlayerPrefs.GetString("coins"));

		StartPastTutorial();
		Saver.coins += 150;
		Saver.diamonds -= 4;
		Saver.equipments[2][1] = 3;
		Saver.equipments[2][0] = 2;
		Saver.currMission = 3;
		Saver.totalGoals = 12;
		Saver.allStars = 8;
		Saver.SaveData();
		Game.Restart();

		Assert.Equal(350, Saver.coins);
		Assert.Equal(6, Saver.diamonds);
		Assert.Equal(new[] { 2, 3 }, Saver.equipments[2].GetRange(0, 2));
		Assert.Equal(3, Saver.currMission);
		Assert.Equal(12, Saver.totalGoals);
		Assert.Equal(new[] { 3, 2, 3 }, Saver.passedLevelsStars[0]);
		Assert.Equal("350", Shown("TopBar/Coins/CoinsText"));
		Assert.Equal("6", Shown("TopBar/Diamonds/DiamondsText"));
	}

	[Fact]
	public void HeartsComeBackWhileClosedAndTheTopBarShowsTheClock()
	{
		StartPastTutorial();
		Assert.Equal("FULL", Shown("TopBar/Lives/RechargeTime"));
		Saver.hearts = 4;
		Saver.energy.SetEnergy((int)Saver.hearts, (int)Saver.maxHearts);
		Assert.Matches("^1[45]:[0-5][0-9]$", Shown("TopBar/Lives/RechargeTime"));

		Saver.hearts = 3;
		// 1200 seconds at 900 per heart give one heart with 300 left over, so 3 becomes 4 and the
		// clock shows about 600.
		Saver.energy = Energy(3, 20 * 60);
		Saver.SaveData();
		Game.Restart();
		Assert.Equal(4, Saver.hearts);
		Assert.Equal("4", Shown("TopBar/Lives/LivesText"));
		int clock = Clock();
		Assert.InRange(clock, 590, 600);
		// A real sleep, since the clock follows wall time; a bit over one second plus Host.Run
		// should drop it by one to three.
		Thread.Sleep(1100);
		Host.Run(1);
		Assert.InRange(Clock(), clock - 3, clock - 1);

		Saver.hearts = 0;
		Saver.energy.SetEnergy((int)Saver.hearts, (int)Saver.maxHearts);
		Saver.SaveData();
		Game.Restart();
		Host.Run(0.6f);
		Assert.Equal("BrokenHeart", Host.Find("TopBar/Lives").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void InterstitialsShowUnlessAdsAreOffOrAfterTheMailLink()
	{
		StartPastTutorial();
		Host.Logs.Clear();
		MacroAdsManager.Instance.ShowInterstitial();
		Game.Cmd("pause");
		Game.Cmd("resume");
		Assert.Equal(2, Shows());

		// After the mail link the next resume shows no interstitial, and the one after it shows
		// again.
		Game.Cmd("call EmailSender EmailUsChallengesCompleted");
		Game.Cmd("pause");
		Game.Cmd("resume");
		Assert.Equal(2, Shows());
		Game.Cmd("pause");
		Game.Cmd("resume");
		Assert.Equal(3, Shows());

		Saver.adsOff = true;
		MacroAdsManager.Instance.ShowInterstitial();
		Game.Cmd("pause");
		Game.Cmd("resume");
		Assert.Equal(3, Shows());
	}

	[Fact]
	public void OverdueHeartsStopAtTheMaximum()
	{
		Game.Start();
		EnergyManager energy = Energy(1, 3 * 3600);
		energy.SetEnergy(1, 5);
		Assert.Equal(5, energy.GetEnergy());
		Assert.Equal(5, Saver.hearts);
	}

	[Fact]
	public void LeftoverTimeCarriesOverToTheNextHeart()
	{
		Game.Start();
		// 2000 seconds give two hearts (1800) with 200 carried over, so the next heart is 900 -
		// 200 = 700 away.
		EnergyManager energy = Energy(1, 2000);
		energy.SetEnergy(1, 5);
		Assert.Equal(3, energy.GetEnergy());
		Assert.InRange(energy.GetTimeToRecharge(), 699, 700);
	}

	[Fact]
	public void OnlySpendingFromFullStartsTheClock()
	{
		Game.Start();
		// From 3 hearts the running clock keeps its 600 seconds, leaving 300; spending from full
		// starts the clock over at 900.
		EnergyManager energy = Energy(3, 600);
		energy.SetEnergy(3, 5);
		energy.WasteEnergyPoint(1);
		Assert.Equal(2, energy.GetEnergy());
		Assert.InRange(energy.GetTimeToRecharge(), 299, 300);

		EnergyManager full = Energy(5, 600);
		full.SetEnergy(5, 5);
		full.WasteEnergyPoint(1);
		Assert.InRange(full.GetTimeToRecharge(), 899, 900);
	}

	[Fact]
	public void NoRechargeWithoutAMaximum()
	{
		Game.Start();
		EnergyManager energy = Energy(2, 3 * 3600);
		// Without a maximum no elapsed time is counted: hearts stay 2 and the clock shows the full
		// 900.
		energy.SetEnergy(2);
		Assert.Equal(2, energy.GetEnergy());
		Assert.Equal(900, energy.GetTimeToRecharge());
	}
}
