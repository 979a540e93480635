/*
 * Checks the Facebook-linked cloud save against the game server reached through http_proxy,
 * reading the server's pages directly with Server to see what was stored. StartHome prepares a
 * local save for a Facebook id held in FB_USER_ID, and NewUser gives each test a fresh id so
 * server rows do not collide between runs. Record subscribes to DataBaseManager.onDBEvent to
 * capture the order and outcome of database requests. Two tests point http_proxy at a local
 * listener that never answers, or answers late, to exercise timeouts, and restore it to
 * Scenes.ServerUrl in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class CloudTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance per test and disposes it afterwards, so each test ends signed
	/// out of Facebook and without the identity variables that StartHome and the GPGS test set.
	/// </summary>
	public void Dispose()
	{
		Facebook.FB.LogOut();
		Environment.SetEnvironmentVariable("FB_USER_ID", null);
		Environment.SetEnvironmentVariable("GPGS_PLAYER_NAME", null);
		Environment.SetEnvironmentVariable("GPGS_AVATAR_URL", null);
	}

	// Home on a save with passed levels, signed out, as Facebook user `user`.
	static void StartHome(string user, int coins, int stage, params int[][] stars)
	{
		Environment.SetEnvironmentVariable("FB_USER_ID", user);
		// The game starts without accepting GDPR, so the local save can be signed out and set up
		// before the accept handler runs.
		Game.Start(acceptGdpr: false);
		FacebookManager.Instance.FBLogOut();
		DataSaver save = DataSaver.instance;
		save.coins = coins;
		save.currentStage = stage;
		// stars[i] becomes the local star list of world i, which the server later returns from
		// GetUserLevelProgress for world=i, e.g. {3, 3, 2} as "3,3,2".
		for (int i = 0; i < stars.Length; i++) save.passedLevelsStars[i] = stars[i].ToList();
		save.SaveData();
		Game.Cmd("call GDPR OnAcceptButton");
		Host.Run(1);
	}

	static string NewUser()
	{
		// "N" formats the Guid as 32 hex digits, giving a fresh server row for every call.
		return "cloud-" + Guid.NewGuid().ToString("N");
	}

	static string Server(string page, params string[] fields)
	{
		using (HttpClient http = new HttpClient())
		{
			// Each field is written as name=value and split on '=' into a form pair; the call
			// blocks on .Result, so the test sees the server's reply before continuing.
			FormUrlEncodedContent form = new FormUrlEncodedContent(fields.Select(f => f.Split('=')).Select(p => new KeyValuePair<string, string>(p[0], p[1])));
			return http.PostAsync(Scenes.ServerUrl + page, form).Result.Content.ReadAsStringAsync().Result;
		}
	}

	static string Row()
	{
		return "id=" + FacebookManager.Instance.GetUserId();
	}

	static List<string> Record()
	{
		List<string> events = new List<string>();
		// Each event is the request name, with " failed" added when it did not succeed; the
		// handler stays subscribed to the static event.
		DataBaseManager.onDBEvent += (request, success) => events.Add(request + (success ? "" : " failed"));
		return events;
	}

	[Fact]
	public void FirstLoginCreatesTheCloudRowsStaysLoggedAndLaterSavesUpdateThem()
	{
		StartHome(NewUser(), 500, 0, new[] { 3, 3, 2 });
		Game.Cmd("click FBLoginButton");
		// Eleven seconds cover the first-login chain, after which each table has a row: mission 1,
		// skill 0, no shots, and maxLevel 3 from the three starred levels.
		Host.Run(11);

		Assert.True(FacebookManager.Instance.IsUserLogged());
		Assert.Contains("\"coins\":\"500\"", Server("GetUserData.php", Row()));
		Assert.Equal(DataSaver.instance.GetEquipmentData(), Server("GetUserEquipment.php", Row()));
		Assert.Equal("3,3,2", Server("GetUserLevelProgress.php", Row(), "world=0"));
		Assert.Contains("\"currentMission\":\"1\"", Server("GetUserMissions.php", Row()));
		Assert.Equal("0", Server("GetUserSkill.php", Row()));
		Assert.Contains("\"totalShoots\":\"0\"", Server("GetUserStats.php", Row()));
		Assert.Contains("\"maxLevel\":\"3\"", Server("GetMaxProgress.php", Row()));

		DataSaver.instance.coins = 650;
		// Loading a scene through the LoadingScreen's LevelLoader pushes the changed coins to the
		// server.
		GameObject.Find("LoadingScreen").GetComponent<LevelLoader>().LoadMyLevel("Home");
		Host.Run(2);
		Assert.Contains("\"coins\":\"650\"", Server("GetUserData.php", Row()));
	}

	[Fact]
	public void CloudAheadComesDownAndLocalAheadGoesUp()
	{
		string user = NewUser();
		// The first login stores 900 coins and a second world with one level; the next start uses
		// the same id with less local progress.
		StartHome(user, 900, 1, new[] { 3, 3, 3, 3 }, new[] { 2 });
		Game.Cmd("click FBLoginButton");
		Host.Run(2);

		StartHome(user, 100, 0, new[] { 1, 1, 1 });
		List<string> events = Record();
		Game.Cmd("click FBLoginButton");
		Host.Run(2);
		// A failed GET_LEVELS does not stop the chain: missions, skill, stats and max progress are
		// still fetched.
		Assert.Equal(new[] { "GET_ID", "GET_USERDATA", "GET_EQUIPMENT", "GET_LEVELS", "GET_LEVELS", "GET_LEVELS failed",
			"GET_MISSION", "GET_SKILL", "GET_STATS", "GET_MAXPROGRESS" }, events);
		// The cloud data wins here, overwriting local coins, world 1 stars and the coins
		// PlayerPrefs key.
		Assert.Equal(900, DataSaver.instance.coins);
		Assert.Equal(new[] { 2 }, DataSaver.instance.passedLevelsStars[1]);
		Assert.Equal("900", PlayerPrefs.GetString("coins"));

		// Local now has more progress in world 1, three levels against one, but fewer coins, 50
		// against 900, and local still wins, so the side is chosen by progress, not coins.
		StartHome(user, 50, 1, new[] { 3, 3, 3, 3 }, new[] { 2, 2, 2 });
		Game.Cmd("click FBLoginButton");
		Host.Run(2);
		Assert.Equal(50, DataSaver.instance.coins);
		Assert.Contains("\"coins\":\"50\"", Server("GetUserData.php", Row()));
		Assert.Equal("2,2,2", Server("GetUserLevelProgress.php", Row(), "world=1"));
		Assert.Contains("\"maxLevel\":\"3\"", Server("GetMaxProgress.php", Row()));
		Assert.True(FacebookManager.Instance.IsUserLogged());
	}

	[Fact]
	public void StalledLoginLogsOutAfterTenSecondsAndKeepsTheLocalSave()
	{
		// Port 0 lets the OS pick a free port; the listener never accepts, so requests sent
		// through it as proxy get no answer.
		TcpListener silent = new TcpListener(System.Net.IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/");
			Game.Cmd("click FBLoginButton");
			// Still logged in after 9 s but logged out by 11 s, so the stalled login is dropped
			// around ten seconds in and the local coins are kept.
			Host.Run(9);
			Assert.True(FacebookManager.Instance.IsUserLogged());
			Host.Run(2);
			Assert.False(FacebookManager.Instance.IsUserLogged());
			Assert.Equal(300, DataSaver.instance.coins);
		}
		finally
		{
			// Restoring http_proxy to the server URL points later tests back at the game server.
			Environment.SetEnvironmentVariable("http_proxy", Scenes.ServerUrl);
			silent.Stop();
		}
	}

	// A reply that comes after its request timed out is dropped, not taken for the next request's;
	// requests carry no database credentials.
	[Fact]
	public void ALateReplyIsNotTakenForTheNextRequest()
	{
		TcpListener slow = new TcpListener(System.Net.IPAddress.Loopback, 0);
		slow.Start();
		try
		{
			StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((System.Net.IPEndPoint)slow.LocalEndpoint).Port + "/");
			List<string> events = Record();
			DataBaseManager.Instance.UpdateChallengeProgress();
			// The first request is accepted and read: headers up to the blank line, then a body of
			// Content-Length characters, where Substring(15) skips the 15 characters of
			// "Content-Length:".
			using (TcpClient first = slow.AcceptTcpClient())
			{
				System.IO.StreamReader request = new System.IO.StreamReader(first.GetStream());
				string line, length = "0";
				while ((line = request.ReadLine()) != "")
					if (line.StartsWith("Content-Length:")) length = line.Substring(15).Trim();
				char[] body = new char[int.Parse(length)];
				request.ReadBlock(body, 0, body.Length);
				// The form body must not carry any field containing db_.
				Assert.DoesNotContain("db_", new string(body));
				// 11 s lets the first request time out before the second starts; the reply to the
				// first then arrives while the second is pending.
				Host.Run(11);
				DataBaseManager.Instance.GetChallengeProgress();
				Host.Run(0.5f);
				byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
				first.GetStream().Write(reply, 0, reply.Length);
			}
			Host.Run(1);
			// No event at all: the late OK is reported neither as the timed-out request's result
			// nor as the pending one's.
			Assert.Empty(events);
		}
		finally
		{
			Environment.SetEnvironmentVariable("http_proxy", Scenes.ServerUrl);
			slow.Stop();
		}
	}

	[Fact]
	public void AnIdWithoutDataStopsTheChainAndTheLoginFallsBack()
	{
		string user = NewUser();
		// The id row is inserted directly, with no user data, before the game logs in with that
		// id.
		Server("InsertUserID.php", "fb_id=" + user);
		StartHome(user, 300, 0, new[] { 3, 3, 3 });
		List<string> events = Record();
		Game.Cmd("click FBLoginButton");
		Host.Run(2);
		// The chain stops at the failed user-data fetch and logs the reason; by 11 s the login
		// falls back to signed out, keeping the local coins.
		Assert.Equal(new[] { "GET_ID", "GET_USERDATA failed" }, events);
		Assert.Contains("id found but no data is set", Host.Logs);
		Host.Run(9);
		Assert.False(FacebookManager.Instance.IsUserLogged());
		Assert.Equal(300, DataSaver.instance.coins);
	}

	[Fact]
	public void ChallengeProgressIsInsertedWhenMissingThenReadBack()
	{
		StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
		Game.Cmd("click FBLoginButton");
		Host.Run(2);
		// A new user has no challenge-progress row yet, and the page answers "null".
		Assert.Equal("null", Server("GetChallengesProgress.php", Row()));

		DataSaver.instance.challengeProgress = 4;
		// Updating inserts the missing row with 4, and GetChallengeProgress later restores 4 over
		// a local 0.
		DataBaseManager.Instance.UpdateChallengeProgress();
		Host.Run(1);
		Assert.Equal("4", Server("GetChallengesProgress.php", Row()));

		DataSaver.instance.challengeProgress = 0;
		DataBaseManager.Instance.GetChallengeProgress();
		Host.Run(1);
		Assert.Equal(4, DataSaver.instance.challengeProgress);
	}

	[Fact]
	public void PlayGamesSignsInDownloadsTheAvatarAndSignsOut()
	{
		Environment.SetEnvironmentVariable("GPGS_PLAYER_NAME", "Keeper");
		// The avatar URL uses a fixed host name, reached through http_proxy like every other
		// request.
		Environment.SetEnvironmentVariable("GPGS_AVATAR_URL", "http://promo-host.example/crosspromotion/images/promo.png");
		StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
		bool downloaded = false;
		GPGSManager.onPictureDownloaded = () => downloaded = true;
		Game.Cmd("call GPGSManager Login");
		Host.Run(1);
		Assert.True(GPGSManager.Instance.IsUserLogged());
		Assert.Equal("Keeper", GPGSManager.Instance.GetName());
		Assert.True(downloaded);
		// GPGSLogged in PlayerPrefs records the sign-in: 1 while signed in and 0 after LogOut.
		Assert.Equal(1, PlayerPrefs.GetInt("GPGSLogged"));

		Game.Cmd("call GPGSManager LogOut");
		Assert.False(Social.localUser.authenticated);
		Assert.Equal(0, PlayerPrefs.GetInt("GPGSLogged"));
		// Cleared because the callback is static and would outlive this test.
		GPGSManager.onPictureDownloaded = null;
	}

	[Fact]
	public void PromotionPanelAndBannerShowAndPlayOpensTheLink()
	{
		StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
		CrossPromotion promotion = Host.Find("CrossPromotion").GetComponent<CrossPromotion>();
		Assert.True(promotion.Panel_CrossPromotion.activeSelf);
		Assert.NotNull(promotion.Image_Background.sprite);
		Assert.NotNull(Host.Find("CrossPromoBanner").GetComponent<CrossPromoScript>().img.texture);
		// The panel, its background sprite, the banner texture and the local ftLocalValue of 30
		// are all ready after StartHome's one second of frames.
		Assert.Equal(30, Host.Find("CrossPromotionCons").GetComponent<CrossPromotionCons>().ftLocalValue);

		Game.Cmd("click BannerPlay");
		// Pressing play records the store link in the host log and hides the banner panel.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.keeperhero", Host.Logs);
		Assert.False(Host.Find("BannerPanel").activeSelf);
	}

	// The draw from a list with this game's id stored as 1.
	static string Draw(string games)
	{
		string file = System.IO.Path.Combine(Game.SaveFolder, "games.json");
		System.IO.File.WriteAllText(file, "{ \"games\": [" + games + "] }");
		CrossPromotion promotion = Host.Find("CrossPromotion").GetComponent<CrossPromotion>();
		promotion.crossPromotion_Database.jsonRawURL = "file://" + file;
		promotion.StartCoroutine(promotion.Load_CrossPromotion());
		// Running the frames on a task with a 10 s limit makes a stalled load fail the test
		// instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => Host.Run(2)).Wait(10000));
		return promotion.gameName.text;
	}

	static string Entry(int id, int percentage)
	{
		// One entry named "Game <id>", with the given percentage and one image whose url is empty.
		return "{ \"id\": " + id + ", \"name\": \"Game " + id + "\", \"percentage\": " + percentage + ", \"images\": [ { \"url\": \"\" } ] }";
	}

	[Fact]
	public void PromotionDrawsWithTheNewestGamesShareAndEndsOnASingleEntry()
	{
		StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
		// Game 2 at 0 % against Game 3 at 100 % gives Game 3; a one-entry list gives that entry
		// even when its id is 1, this game's own.
		Assert.Equal("Game 3", Draw(Entry(2, 0) + "," + Entry(3, 100)));
		Assert.Equal("Game 1", Draw(Entry(1, 30)));
	}

	[Fact]
	public void PromotionNeverPicksThisGameAndSometimesTheNewest()
	{
		StartHome(NewUser(), 300, 0, new[] { 3, 3, 3 });
		CrossPromotion promotion = Host.Find("CrossPromotion").GetComponent<CrossPromotion>();
		HashSet<string> picked = new HashSet<string>();
		// Twenty draws from the default list pick only Promo Game 2 and Promo Game 3, and each at
		// least once.
		for (int i = 0; i < 20; i++)
		{
			promotion.StartCoroutine(promotion.Load_CrossPromotion());
			Host.Run(0.5f);
			picked.Add(promotion.gameName.text);
		}
		Assert.Equal(new[] { "Promo Game 2", "Promo Game 3" }, picked.OrderBy(n => n));
	}
}
