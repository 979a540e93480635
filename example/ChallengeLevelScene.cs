/*
 * Builds the challenge level scene in code, with the goal mouth at the origin and the ball 11
 * units down -z. It adds a tagged camera, the ball with its player, the goal and miss triggers, a
 * keeper with an empty clone object and a six-body barrier, then a hidden target under
 * CanvasModoDiana and a canvas holding the top bar and the UI. ChallengeLevelUI and
 * ChallengeLevelManager share one GameObject. The one-more-shot timer, the data saver and the
 * loading screen get references to the ball, barrier and UI objects made earlier in the method, so
 * those have to be created first.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The challenge level: the goal's mouth is centred at the origin, the ball kicked from -z.
	static partial void BuildChallengeLevel()
	{
		Camera camera = Add<Camera>("Main Camera");
		// Unity's Camera.main looks a camera up by this tag.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 3, -20);
		camera.gameObject.AddComponent<CameraManager>();

		// z = -11 matches the ball position that the challenge phases in HomeChallenges use.
		Shoot shoot = Ball(new Vector3(0, 0.2f, -11));
		shoot.player = Obj("PlayerBeach").transform;
		Add<Collider>("Goal").gameObject.AddComponent<GoalDetermine>();
		// Both triggers carry GoalDetermine, and only missTrigger tells the miss one apart from
		// the goal.
		Add<Collider>("Miss").gameObject.AddComponent<GoalDetermine>().missTrigger = true;

		GameObject keeper = Obj("GoalKeeper");
		keeper.AddComponent<GoalKeeperLevel>();
		GameObject keeperClone = Obj("GoalKeeperClone");
		GameObject barrier = Obj("Barrier");
		// Body1 to Body6 line up with the six wallBodies flags that each Phase sets.
		for (int i = 1; i <= 6; i++) Add<Collider>("Body" + i, barrier.transform);

		Transform dianaPanel = Obj("DianaPanel", Obj("CanvasModoDiana").transform).transform;
		// The target starts inactive under DianaPanel.
		GameObject target = Obj("Diana", dianaPanel, false);
		target.AddComponent<RequirementTypeIdentifier>();
		DianaScript diana = target.AddComponent<DianaScript>();
		Animation moves = Clips(target, "DianaMove1:2", "DianaMove2:2");
		// The clips are read back from the Animation that Clips filled, in the same order as their
		// names.
		diana.Anims = new[] { moves.GetClip("DianaMove1"), moves.GetClip("DianaMove2") };
		diana.Positions = new[] { new Vector3(1.8f, 1.2f, 0) };
		diana.dianaCenter = Add<MeshRenderer>("DianaCenter", target.transform);
		diana.dianaMiddle = Add<MeshRenderer>("DianaMiddle", target.transform);
		diana.dianaOutZone = Add<MeshRenderer>("DianaOut", target.transform);

		Transform canvas = Obj("Canvas").transform;
		BuildTopBar(canvas);
		ChallengeLevelUI ui = Add<ChallengeLevelUI>("ChallengeLevelManager", canvas);
		// The manager goes on the UI's own GameObject, so both live under the canvas.
		ChallengeLevelManager manager = ui.gameObject.AddComponent<ChallengeLevelManager>();
		manager.ball = shoot.transform;
		manager.barrier = barrier.transform;
		manager.goalKeeper = keeper.transform;
		manager.goalKeeperClone = keeperClone.transform;
		// Both balls are children of the kicked ball, so they move with it.
		manager.esfBall = Obj("EsfBall", shoot.transform);
		manager.hexBall = Obj("HexBall", shoot.transform);
		Transform u = ui.transform;
		ui.objectiveParent = Obj("Objectives", u).transform;
		ui.objectivePrefab = Host.Prefab("ObjectiveRow").AddComponent<ChallengeObjectiveUI>();
		// The row's text and done mark are children of the prefab object itself, not of the
		// scene's UI.
		ui.objectivePrefab.objectiveText = Text("ObjectiveText", ui.objectivePrefab.transform);
		ui.objectivePrefab.doneMark = Obj("ObjectiveDone", ui.objectivePrefab.transform);
		ui.shootsText = Text("ShotsLeft", u);
		ui.levelCompleteWindow = Obj("LevelComplete", u, false);
		Transform complete = ui.levelCompleteWindow.transform;
		ui.diamondsText = Text("RewardDiamonds", complete);
		ui.coinsText = Text("RewardCoins", complete);
		ui.heartsText = Text("RewardHearts", complete);
		ui.levelFailedWindow = Obj("LevelFailed", u, false);

		// The timer sits on an Image object, and the two clips are added to that same object.
		OneMoreShotTimer timer = Image("OneMoreShotTimer", u).gameObject.AddComponent<OneMoreShotTimer>();
		Clips(timer.gameObject, "ContinueWindow:0.5", "MiniShopIn:0.5");
		timer.ui = ui;
		timer.continuePopUp = Obj("OneMoreShotPopUp", timer.transform);
		Transform popUp = timer.continuePopUp.transform;
		timer.filler = Image("OneMoreShotFiller", popUp);
		timer.diamondText = Text("OneMoreShotCost", popUp);
		timer.timeText = Text("OneMoreShotTime", popUp);
		Button("OneMoreShotYes", popUp, timer.BuyOneShot);
		Button("OneMoreShotNo", popUp, timer.CancelBuyShot);
		timer.miniShop = Obj("MiniShop", timer.transform);
		ui.oneMoreShotTimer = timer;

		// The saver gets the same ball and barrier transforms as the manager.
		ChallengeLevelDataSaver saver = Add<ChallengeLevelDataSaver>("ChallengeLevelDataSaver");
		saver.ball = shoot.transform;
		saver.barrier = barrier.transform;

		LevelLoader loader = Add<LevelLoader>("LoadingScreen");
		loader.LoadingScreen = Obj("LoadingPanel", loader.transform, false);
		Clips(loader.LoadingScreen, "LoadingIn:0.5");
		loader.LoadingScreen.AddComponent<CanvasGroup>();
		loader.LoadingBar = Add<Scrollbar>("LoadingBar", loader.LoadingScreen.transform);
		// Both lambdas capture the loader and load "Home", one of the scenes RegisterAll
		// registers.
		Button("CompleteHome", complete, () => loader.LoadMyLevel("Home"));
		Button("FailedHome", ui.levelFailedWindow.transform, () => loader.LoadMyLevel("Home"));
	}
}
