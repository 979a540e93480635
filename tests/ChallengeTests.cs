/*
 * Drives challenge mode through the game's command host and checks what the player sees and what
 * is saved. Every test starts the game with Game.Start, directly or through OpenBrowser and
 * PlayChallenge, then sends commands with Game.Cmd and advances frames with Host.Run. Values in
 * DataSaver.instance are written before the Home scene is opened, so the browser shows them. A
 * shot is a swipe plus commands that name what the ball hits or where it is moved, after which
 * level state, UI texts and saved currencies are asserted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using REQ = ChallengeLevelSetter.REQUIREMENT_TYPE;

public class ChallengeTests
{
	// Home past the tutorial, the challenge browser open.
	static void OpenBrowser(int progress = 0)
	{
		Game.Start();
		DataSaver.instance.passedLevelsStars[0] = new List<int> { 3, 3, 3 };
		DataSaver.instance.challengeProgress = progress;
		Game.Cmd("scene Home");
		Game.Cmd("click ChallengesButton");
	}

	static void PlayChallenge(int level)
	{
		// The level index doubles as challenge progress, so the browser opens on that level and
		// its play button starts it.
		OpenBrowser(level);
		Game.Cmd("click PlayChallenge");
		// Two seconds of frames give the queued scene load time to finish before the active scene
		// name is checked.
		Host.Run(2);
		Assert.Equal("ChallengeLevel", SceneManager.GetActiveScene().name);
	}

	static string Text(string name)
	{
		return Host.Find(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	static void Shot(params string[] commands)
	{
		// A vertical swipe at x 540 from y 300 to 900 starts the shot; the following commands then
		// decide what the ball touches.
		Game.Cmd("swipe 540 300 540 900");
		foreach (string c in commands) Game.Cmd(c);
		// 1.5 s of frames let the shot resolve before the caller asserts.
		Host.Run(1.5f);
	}

	[Fact]
	public void BrowserShowsLevelsWrapsAndPlaysWithAHeart()
	{
		// Progress 1 means Level 1 is done and Level 2 is next, so the browser opens on Level 2
		// with its full 10-diamond reward.
		OpenBrowser(1);
		Assert.Equal("Level 2", Text("ChallengeTitle"));
		Assert.Equal("10", Text("ChallengeDiamonds"));
		Assert.False(Host.Find("ChallengeDone").activeSelf);
		// Going back to the done Level 1 shows the done mark and its reduced reward, 0 diamonds
		// and 25 coins, the same figures ADoneLevelPaysReducedRewards receives.
		Game.Cmd("click PreviousChallenge");
		Assert.True(Host.Find("ChallengeDone").activeSelf);
		Assert.Equal("0", Text("ChallengeDiamonds"));
		Assert.Equal("25", Text("ChallengeCoins"));
		// Going back past Level 1 wraps round to Level 3, which is locked and hides its reward as
		// ???; going forward from it wraps again to Level 1.
		Game.Cmd("click PreviousChallenge");
		Assert.Equal("Level 3", Text("ChallengeTitle"));
		Assert.Equal("???", Text("ChallengeDiamonds"));
		Assert.True(Host.Find("ChallengeLock").activeSelf);
		Game.Cmd("click NextChallenge");
		Assert.Equal("Level 1", Text("ChallengeTitle"));

		// With no hearts the play button opens the no-lives popup instead of loading; a single
		// heart is enough to start.
		DataSaver.instance.hearts = 0;
		Game.Cmd("click PlayChallenge");
		Assert.True(Host.Find("ChallengeNoLives").activeSelf);
		Game.Cmd("click ChallengeNoLivesClose");
		DataSaver.instance.hearts = 1;
		Game.Cmd("click PlayChallenge");
		Host.Run(2);
		Assert.Equal("ChallengeLevel", SceneManager.GetActiveScene().name);
		// Level 1 is index 0 in ChallengeLevelSettings.
		Assert.Equal(0, ChallengeLevelSettings.Instance.levelNumber);
		Assert.Equal(LevelManager.GameMode.Challenge, LevelManager.LevelGameMode);
	}

	[Fact]
	public void RingsCountOnlyThroughTheRingAndCompletingPays()
	{
		PlayChallenge(0);
		Assert.NotNull(Host.Find("GoalKeeper"));
		Assert.False(Host.Find("Barrier").activeSelf);
		// Phase 1: the ball passes the ring, is moved, then scores, which counts as the first of
		// two ring goals.
		Shot("hit Ball_AI Aro(Clone)", "move Ball_AI 0 1 0", "hit Ball_AI Goal");
		Assert.Contains("1/2", Text("ObjectiveText"));
		// Phase 2: a wall, no keeper, the ball and ring moved.
		Assert.True(Host.Find("Barrier").activeSelf);
		Assert.Null(Host.Find("GoalKeeper"));
		// The ring's x of -2 matches the second phase stored in Level0Data.xml, which
		// SaveExportsTheLevelAsXml reads.
		Assert.Equal(-3, Host.Find("Ball_AI").transform.position.x);
		Assert.Equal(-2, Host.Find("Aro(Clone)").transform.position.x);
		// Moving the ball to the ring's x without the ring hit does not count: the objective stays
		// 1/2, so only the ring's own trigger counts.
		Shot("move Ball_AI -2 1 0", "hit Ball_AI Goal");
		Assert.Contains("1/2", Text("ObjectiveText"));
		Shot("hit Ball_AI Aro(Clone)", "move Ball_AI 2 1 0", "hit Ball_AI Goal");
		Assert.True(Host.Find("LevelComplete").activeSelf);
		Assert.Equal(160, DataSaver.instance.diamonds);
		Assert.Equal(450, DataSaver.instance.coins);
		Assert.Equal(6, DataSaver.instance.hearts);
		// Completing a level not yet done raises challengeProgress from 0 to 1, and the next
		// assert shows it written through to PlayerPrefs.txt in the save folder.
		Assert.Equal(1, DataSaver.instance.challengeProgress);
		Assert.Equal("challengeProgress=1", File.ReadAllLines(Path.Combine(Game.SaveFolder, "PlayerPrefs.txt")).First(l => l.StartsWith("challengeProgress")));
	}

	[Fact]
	public void TargetNeedsItsPointsAndMissesOfferOneMoreShotThenFail()
	{
		PlayChallenge(1);
		GameObject diana = Host.Find("Diana");
		Assert.True(diana.activeSelf);
		// A hit at x 2.4, y 1.2 earns no target points while one at 1.8, 1.2 earns the one needed,
		// after which the target is set moving (DianaMobil).
		Shot("move Ball_AI 2.4 1.2 0", "hit Ball_AI Goal");
		Assert.Contains("target points 0/1", Host.Show(Host.Find("Objectives")));
		Shot("move Ball_AI 1.8 1.2 0", "hit Ball_AI Goal");
		Assert.Contains("target points 1/1", Host.Show(Host.Find("Objectives")));
		Assert.True(diana.GetComponent<DianaScript>().DianaMobil);

		// Diamonds are set so the costs can be traced: 160 − 50 = 110 after the first extra shot,
		// then 110 − 100 = 10 after the second, whose offer costs 100.
		DataSaver.instance.diamonds = 160;
		Shot("hit Ball_AI Miss");
		Assert.Equal("50", Text("OneMoreShotCost"));
		Game.Cmd("click OneMoreShotYes");
		Assert.Equal(110, DataSaver.instance.diamonds);
		Assert.Equal("1", Text("ShotsLeft"));
		Shot("hit Ball_AI Miss");
		Assert.Equal("100", Text("OneMoreShotCost"));
		Game.Cmd("click OneMoreShotYes");
		// The third miss fails the level and leaves challengeProgress at the 1 that OpenBrowser
		// set.
		Shot("hit Ball_AI Miss");
		Assert.Equal(10, DataSaver.instance.diamonds);
		Assert.True(Host.Find("LevelFailed").activeSelf);
		Assert.Equal(4, DataSaver.instance.hearts);
		Assert.Equal(1, DataSaver.instance.challengeProgress);
	}

	[Fact]
	public void GridCountsGoalsOnBlueTiles()
	{
		PlayChallenge(2);
		GridChecker[] tiles = Object.FindObjectsOfType<GridChecker>();
		// 54 tiles, nine rows of six as FromLevelTenColouredTilesAreNeverAdjacent indexes them.
		Assert.Equal(54, tiles.Length);
		GameObject red = tiles.First(t => t.GetReqType() == REQ.GRID_RED).gameObject;
		// A goal after a red tile does not count toward the blue objective, and the red tile is
		// switched off once hit.
		Shot("hit Ball_AI " + red.name, "hit Ball_AI Goal");
		Assert.Contains("0/2", Text("ObjectiveText"));
		Assert.False(red.activeSelf);
		foreach (int i in new[] { 0, 1 })
		{
			// The tiles are searched again each round, so each shot uses a blue tile found after
			// the previous shot.
			GameObject blue = Object.FindObjectsOfType<GridChecker>().First(t => t.GetReqType() == REQ.GRID_BLUE).gameObject;
			Shot("hit Ball_AI " + blue.name, "hit Ball_AI Goal");
		}
		Assert.True(Host.Find("LevelComplete").activeSelf);
		// Completing level index 2 moves challengeProgress to 3.
		Assert.Equal(3, DataSaver.instance.challengeProgress);
	}

	[Fact]
	public void SaveExportsTheLevelAsXml()
	{
		PlayChallenge(0);
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Saving under German culture, where the decimal separator is a comma, checks that numbers
		// such as -1.5 are written culture-invariantly; the finally block restores the culture for
		// other tests.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try { Game.Cmd("call ChallengeLevelDataSaver Save false"); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		XmlDocument xml = new XmlDocument();
		xml.Load(Path.Combine(Application.dataPath, "XmlLevels", "Level0Data.xml"));
		XmlElement level = xml.DocumentElement;
		// Level 1 has three phases; phase index 1 holds no keeper (GK 0), the barrier at x -1.5
		// and a ring requirement of type 0 at x -2.
		Assert.Equal("3", level.GetAttribute("numberOfPhases"));
		XmlNodeList phases = level.SelectNodes("Phases/Phase");
		Assert.Equal(3, phases.Count);
		Assert.Equal("0", ((XmlElement)phases[1].SelectSingleNode("GK")).GetAttribute("GK"));
		Assert.Equal("-1.5", ((XmlElement)phases[1].SelectSingleNode("BarrierPosition")).GetAttribute("PosX"));
		XmlElement ring = (XmlElement)phases[1].SelectSingleNode("Requirements/Requirement");
		Assert.Equal("0", ring.GetAttribute("Type"));
		Assert.Equal("-2", ring.GetAttribute("PosX"));
		XmlElement objective = (XmlElement)level.SelectSingleNode("Objectives/Objective");
		// The single objective asks for two goals in any area, tied to requirement 0.
		Assert.Equal("2", objective.GetAttribute("TotalGoals"));
		Assert.Equal(((int)Area.AnyArea).ToString(), objective.GetAttribute("Area"));
		Assert.Equal("0", objective.GetAttribute("Requirement0"));

		PlayChallenge(2);
		Game.Cmd("call ChallengeLevelDataSaver Save false");
		xml.Load(Path.Combine(Application.dataPath, "XmlLevels", "Level2Data.xml"));
		// Level 3's grid requirement is exported with a scale of 1.
		Assert.Equal("1", ((XmlElement)xml.SelectSingleNode("//Requirement")).GetAttribute("Scale"));
	}

	static ChallengeObjectiveUI NewObjective(Area area, int goals, params REQ[] reqs)
	{
		// The objective and its UI row are linked both ways, through ui.objective and
		// SetUIManager, so CheckObjective can update the row's text outside any level scene.
		Objective o = new Objective(new ChallengeLevelSetter.ObjectiveInspector { area = area, totalGoals = goals, requirement = reqs });
		ChallengeObjectiveUI ui = new GameObject("Row").AddComponent<ChallengeObjectiveUI>();
		ui.objectiveText = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
		ui.doneMark = new GameObject("Done");
		ui.objective = o;
		o.SetUIManager(ui);
		return ui;
	}

	[Fact]
	public void ObjectiveAreasMatchExactlyAnyCornerAndAnyArea()
	{
		Game.Start();
		ChallengeObjectiveUI corner = NewObjective(Area.AnyCorner, 5);
		ChallengeObjectiveUI left = NewObjective(Area.Left, 5);
		ChallengeObjectiveUI any = NewObjective(Area.AnyArea, 5);
		// Four shots land in CornerLeft, CornerRight, Left and Top: AnyCorner counts the two
		// corners, Left counts only the exact Left shot and not CornerLeft, and AnyArea counts all
		// four.
		foreach (Area a in new[] { Area.CornerLeft, Area.CornerRight, Area.Left, Area.Top })
			foreach (ChallengeObjectiveUI o in new[] { corner, left, any }) o.objective.CheckObjective(a);
		Assert.EndsWith(" 2/5", corner.objectiveText.text);
		Assert.EndsWith(" 1/5", left.objectiveText.text);
		Assert.EndsWith(" 4/5", any.objectiveText.text);
	}

	[Fact]
	public void RequirementsLinkByTypeAndCountForTheCurrentPhaseOnly()
	{
		PlayChallenge(2);
		ChallengeLevelSettings settings = ChallengeLevelSettings.Instance;
		// Objective 0 of Level 3 links only to phase 0's requirement at index 1, the blue grid
		// requirement.
		Objective blue = settings.GetObjective(0);
		settings.GetPhaseRequirements(0, out List<ILevelRequirement> phase0);
		Assert.Equal(new[] { phase0[1] }, blue.reqs);
		GridLevelRequirement blueReq = (GridLevelRequirement)phase0[1];
		// Two blue passes satisfy it and report two goals.
		blueReq.BallPassedReq();
		blueReq.BallPassedReq();
		Assert.True(settings.CheckLevelRequirements(blue.reqs, out int goals));
		Assert.Equal(2, goals);
		// Blue and red hits also count for the any-colour requirement.
		((GridLevelRequirement)phase0[2]).BallPassedReq();
		Assert.Equal(3, ((GridLevelRequirement)phase0[0]).RequirementDoneGridVersion());
		// The next phase's requirements replace this phase's.
		settings.PassPhase();
		settings.SetRequirements(-1);
		settings.GetPhaseRequirements(1, out List<ILevelRequirement> phase1);
		Assert.Equal(2, blue.reqs.Count);
		Assert.False(settings.CheckLevelRequirements(blue.reqs, out goals));
		phase1[1].BallPassedReq();
		Assert.True(settings.CheckLevelRequirements(blue.reqs, out goals));
		Assert.Equal(1, goals);
		// phase0[1], passed twice above, now checks false because it is no longer part of the
		// current phase.
		Assert.False(settings.CheckLevelRequirements(new List<ILevelRequirement> { phase0[1] }, out goals));
	}

	[Fact]
	public void FromLevelTenColouredTilesAreNeverAdjacent()
	{
		Game.Start();
		// Level number 10 is set directly so the grid prefab uses the non-adjacent layout; 20
		// draws sample its randomness.
		ChallengeLevelSettings.Instance.levelNumber = 10;
		for (int n = 0; n < 20; n++)
		{
			GameObject grid = Object.Instantiate(ChallengeLevelSettings.Instance.GetRequirementPrefab(REQ.GRID_ANY));
			// Tiles are indexed in rows of six: row = i / 6, column = i % 6.
			List<int> coloured = Enumerable.Range(0, 54).Where(i => grid.transform.GetChild(i).GetComponent<GridChecker>().GetReqType() != REQ.GRID_ANY).ToList();
			Assert.Equal(6, coloured.Count);
			// Two tiles touch when they share a row and their columns differ by one, or share a
			// column and their rows differ by one; 7 and 8 or 7 and 13 touch, while 5 and 6 do
			// not, being in rows 0 and 1, which the same-row test excludes.
			foreach (int a in coloured)
				foreach (int b in coloured)
					Assert.False(a / 6 == b / 6 && System.Math.Abs(a - b) == 1 || a % 6 == b % 6 && System.Math.Abs(a / 6 - b / 6) == 1, a + " touches " + b);
			Object.Destroy(grid);
			Host.Step();
		}
	}

	[Fact]
	public void AfterTheLastPhaseOneMoreShotIsOffered()
	{
		PlayChallenge(0);
		// Each miss moves to the next phase; after the third, GetCurrentPhase is 3, past the last
		// of Level 1's three phases, and the one-more-shot offer appears with no shots left.
		Shot("hit Ball_AI Miss");
		Shot("hit Ball_AI Miss");
		Assert.False(Host.Find("OneMoreShotPopUp").activeSelf);
		Shot("hit Ball_AI Miss");
		Assert.Equal(3, ChallengeLevelSettings.Instance.GetCurrentPhase());
		Assert.True(Host.Find("OneMoreShotPopUp").activeSelf);
		Assert.Equal("0", Text("ShotsLeft"));
		// Leaving the offer unanswered for 5.5 s ends in LevelFailed.
		Host.Run(5.5f);
		Assert.True(Host.Find("LevelFailed").activeSelf);
		Game.Cmd("click FailedHome");
		Host.Run(2);
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ADoneLevelPaysReducedRewards()
	{
		OpenBrowser(1);
		// Level 1 is already done at progress 1, so replaying it pays only 25 coins, no diamonds
		// and no hearts, and progress stays at 1.
		Game.Cmd("click PreviousChallenge");
		Game.Cmd("click PlayChallenge");
		Host.Run(2);
		Shot("hit Ball_AI Aro(Clone)", "move Ball_AI 0 1 0", "hit Ball_AI Goal");
		Shot("hit Ball_AI Aro(Clone)", "move Ball_AI 0 1 0", "hit Ball_AI Goal");
		Assert.True(Host.Find("LevelComplete").activeSelf);
		Assert.Equal("0", Text("RewardDiamonds"));
		Assert.Equal("25", Text("RewardCoins"));
		Assert.Equal("0", Text("RewardHearts"));
		Assert.Equal(225, DataSaver.instance.coins);
		Assert.Equal(1, DataSaver.instance.challengeProgress);
	}
}
