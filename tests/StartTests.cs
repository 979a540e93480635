/*
 * Tests drive the game through the host, sending commands with Game.Cmd and advancing with
 * Host.Run and Host.Step, to check the startup path from Splash through GDPR consent to Home and
 * the Play Games sign-in at Splash.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashAsksConsentLoadsGdprAndAcceptOpensHome()
	{
		Game.Start(acceptGdpr: false);
		Assert.Contains("AdinCube: consent asked", Host.Logs);
		Assert.Equal("GDPR", SceneManager.GetActiveScene().name);
		Host.Run(1);
		// Without an accept, running on leaves the game on the GDPR scene.
		Assert.Equal("GDPR", SceneManager.GetActiveScene().name);
		Game.Cmd("call GDPR OnAcceptButton");
		Host.Step(3);
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Assert.Equal(1, PlayerPrefs.GetInt("GDPR"));
		Assert.NotNull(GameObject.Find("Saver"));

		// GDPR loads once, after the consent.
		int loads = 0;
		// The handler is added after Home is reached, so only loads caused by reloading Splash are
		// counted.
		SceneManager.sceneLoaded += (scene, mode) => loads += scene.name == "GDPR" ? 1 : 0;
		Host.LoadScene("Splash");
		Host.Run(1);
		Assert.Equal(1, loads);
	}

	[Fact]
	public void AcceptBeforeTheDelayStillOpensHome()
	{
		Game.Start(acceptGdpr: false);
		Host.LoadScene("GDPR");
		// Accept comes right after loading GDPR, before any run, so it lands before the delay has
		// passed.
		Game.Cmd("call GDPR OnAcceptButton");
		Host.Step(6);
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlayGamesSignsInAtTheSplashWhenItWasLoggedBefore()
	{
		Game.Start();
		PlayerPrefs.SetInt("GPGSLogged", 1);
		// Passing Game.SaveFolder lets this second start see the flag set after the first.
		Game.Start(Game.SaveFolder, acceptGdpr: false);
		Assert.Contains(Host.Logs, l => l.StartsWith("Play Games: signed in"));
	}
}
