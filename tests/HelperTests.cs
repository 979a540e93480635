/*
 * Covers Home-screen helpers: analytics log lines, a flying coin that pays on arrival, the splash
 * sound pitch, top bar texts, and windows that close after their animation. Home writes a save of
 * ten three-star levels and 1000 coins, switches to Home and steps one frame, returning the Canvas
 * that new objects are added under.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
	// Ten passed levels of three stars and 1000 coins, then Home.
	static Transform Home()
	{
		Game.Start();
		DataSaver save = DataSaver.instance;
		save.passedLevelsStars[0] = Enumerable.Repeat(3, 10).ToList();
		save.completedLevels = 10;
		// Both totals equal the sum of the ten lists, 30, so the stars text reads 30/30 and
		// nothing is pending for the chest.
		save.allStars = save.savedAllStars = 30;
		save.coins = 1000;
		save.SaveData();
		Game.Cmd("scene Home");
		Host.Step();
		return Host.Find("Canvas").transform;
	}

	static string Text(string name)
	{
		return Host.Find(name).GetComponent<Text>().text;
	}

	[Fact]
	public void HomeScreenAndPurchasesAreLogged()
	{
		Home();
		Assert.Contains("Firebase: screen Home (Home)", Host.Logs);
		BuyEvent buy = new BuyEvent();
		buy.SetProduct("coins_1000");
		buy.SetScene("Home");
		buy.SetLevel(10);
		buy.SendEvent();
		// SendEvent writes one log line, so the last entry is this event with its product, scene
		// and level.
		Assert.Equal("Firebase: event Compras Producto=coins_1000 Scene=Home Current_Level=10", Host.Logs.Last());
	}

	[Fact]
	public void CoinMoveFliesToTheCoinsAndPaysOnce()
	{
		CoinMove coin = Scenes.Add<CoinMove>("FlyingCoin", Home());
		coin.gameObject.AddComponent<Image>();
		coin.Target = Host.Find("CoinsText").transform;
		// Placed 100 units below the target at speed 300, the coin lands within the first second:
		// nothing paid after one step, 25 paid by the end, and no more once the object is gone.
		coin.transform.position = coin.Target.position + new Vector3(0, -100, 0);
		coin.speed = 300;
		coin.PointsToGive = 25;
		Host.Step();
		Assert.Equal(1000, DataSaver.instance.coins);
		Host.Run(1);
		Assert.Equal(1025, DataSaver.instance.coins);
		Assert.Equal("1025", Text("CoinsText"));
		Host.Run(1);
		Assert.Null(Host.Find("FlyingCoin"));
		Assert.Equal(1025, DataSaver.instance.coins);
	}

	[Fact]
	public void SplashSoundPitchRisesThenHolds()
	{
		// Loads the Splash scene alone on a fresh folder, without Game.Start, so only that scene's
		// objects exist.
		Host.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")), "");
		Scenes.RegisterAll();
		Host.LoadScene("Splash");
		GameObject sound = Host.Find("SplashSound");
		// Each PlaySound call raises the pitch until it reaches 0.4, where the fourth call leaves
		// it.
		foreach (float pitch in new[] { 0.25f, 0.35f, 0.4f, 0.4f })
		{
			sound.GetComponent<SoundSplashManager>().PlaySound(null);
			Assert.Equal(pitch, sound.GetComponent<AudioSource>().pitch);
		}
	}

	[Fact]
	public void TopBarHelpersShowTheSave()
	{
		Home();
		Assert.Equal("20", Text("DiamondPrice"));
		Assert.Equal("30/30", Text("StarsText"));
		Assert.False(Host.Find("StarsReq").activeSelf);
		Assert.False(Host.Find("Lock").activeSelf);
		Assert.True(Host.Find("NextStage").GetComponent<Button>().interactable);
		DataSaver.instance.coins = 1200;
		DataSaver.instance.hearts = 3;
		// One step lets the info texts pick up the changed coins and hearts.
		Host.Step();
		Assert.Equal("1200", Text("InfoCoins"));
		Assert.Equal("3/5", Text("InfoLives"));
		Assert.Equal("3", Text("InfoSuperShots"));
		Image exclamation = Host.Find("Exclamation").GetComponent<Image>();
		Assert.False(exclamation.enabled);
		// The exclamation turns on only after a second, and the shop icon pulses until the shop is
		// opened.
		Host.Run(1);
		Assert.True(exclamation.enabled);
		Host.Run(1);
		Assert.Contains("playing: ShopIconPulse", Game.Cmd("show ShopIcon"));
		Game.Cmd("click ShopButton");
		Assert.DoesNotContain("playing:", Game.Cmd("show ShopIcon"));
	}

	[Fact]
	public void NoCoinsWindowClosesAfterItsClipAndTheRateWindowKeepsItsRoll()
	{
		Home();
		DataSaver.instance.coins = 0;
		Game.Cmd("click ShopButton");
		Game.Cmd("click ShopItem2");
		Game.Cmd("click BuyButton");
		Game.Cmd("click NoCoinsClose");
		Assert.Contains("playing: NoCoinsOut", Game.Cmd("show NoCoinsWindow"));
		// Closing starts NoCoinsOut; the window is still active at 0.2 s and gone by 0.4 s, so it
		// waits for the clip.
		Host.Run(0.2f);
		Assert.True(Host.Find("NoCoinsWindow").activeSelf);
		Host.Run(0.2f);
		Assert.False(Host.Find("NoCoinsWindow").activeSelf);

		AnimationCloser rate = Host.Find("RateWindow").GetComponent<AnimationCloser>();
		rate.CloseWindow();
		Host.Run(0.4f);
		Assert.False(rate.gameObject.activeSelf);
		rate.CheckOpen();
		bool open = rate.gameObject.activeSelf;
		// CheckOpen's choice is kept: ten further calls all give the first call's result.
		for (int i = 0; i < 10; i++)
		{
			rate.gameObject.SetActive(false);
			rate.CheckOpen();
			Assert.Equal(open, rate.gameObject.activeSelf);
		}
	}
}
