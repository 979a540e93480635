// The normal level: the ball, the goal and its triggers, the keeper, each mode's props, the continue
// offer, the after-game screen and the tuning panel. The player types where the ball goes.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void BuildLevel1()
	{
		GameObject camera = Obj("GameCamera");
		camera.tag = "MainCamera";
		// The camera sits 6 units behind the ball at z = -20.
		camera.transform.position = new Vector3(0, 2, -26);
		Camera gameCamera = camera.AddComponent<Camera>();
		camera.AddComponent<CameraManager>();

		// The ball starts 20 units down -z from the goal mouth.
		Shoot shoot = Ball(new Vector3(0, 0.11f, -20));
		GameObject player = Obj("PlayerBeach");
		player.AddComponent<Animator>();
		player.AddComponent<SlowMotionAnimations>();
		shoot.player = player.transform;

		// The goal mouth is centred on x = 0, z = 0; the miss trigger stands around it.
		GameObject goal = Obj("Goal");
		goal.AddComponent<Collider>();
		goal.AddComponent<GoalDetermine>();
		Transform nets = Obj("Nets", goal.transform).transform;
		nets.gameObject.AddComponent<Rigidbody>();
		foreach (RedFrenador.NET_POS pos in new[] { RedFrenador.NET_POS.BACK, RedFrenador.NET_POS.LEFT, RedFrenador.NET_POS.RIGHT, RedFrenador.NET_POS.TOP })
		{
			RedFrenador net = Add<RedFrenador>("Net" + pos, nets);
			net.gameObject.AddComponent<Collider>();
			net.netPosition = pos;
			// Each net gets one Ghost child as its only ghost collider.
			net.ghostColliders = new[] { Obj("Ghost", net.transform) };
		}
		// The kicked ball colliding with a post is a pole hit.
		foreach (string post in new[] { "PostLeft", "PostRight", "Crossbar" })
			Obj(post, goal.transform).AddComponent<Collider>().tag = "Post";
		GameObject miss = Obj("Miss");
		miss.AddComponent<Collider>();
		// The miss trigger is told apart from the goal only by missTrigger.
		miss.AddComponent<GoalDetermine>().missTrigger = true;
		GameObject ground = Obj("Ground");
		// The tag is lowercase "ground".
		ground.tag = "ground";
		ground.AddComponent<Collider>();

		GameObject keeper = Obj("GoalKeeper");
		// The keeper stands half a unit along +z, on the far side of the mouth from the ball.
		keeper.transform.position = new Vector3(0, 0, 0.5f);
		GoalKeeperLevel gk = keeper.AddComponent<GoalKeeperLevel>();
		keeper.AddComponent<Animator>();
		keeper.AddComponent<MeshRenderer>().material = new Material { name = "KeeperMaterial" };

		stageManager stage = Add<stageManager>("StageManager");
		stage.grassMaterial = new Material { name = "Grass" };
		// The stage's material array holds the material the keeper's renderer has.
		stage.goalKeeperMaterial = new[] { keeper.GetComponent<MeshRenderer>().material };
		// Each array has two entries, in the same beach-then-stadium order.
		stage.grassTex = new Texture[] { new Texture2D(2, 2) { name = "GrassBeach" }, new Texture2D(2, 2) { name = "GrassStadium" } };
		stage.goalkeeperTex = new[]
		{
			new stageManager.Perstage { textures = new Texture[] { new Texture2D(2, 2) { name = "KeeperBeach" } } },
			new stageManager.Perstage { textures = new Texture[] { new Texture2D(2, 2) { name = "KeeperStadium" } } }
		};

		// Boxes: the BoxTakeDown pyramid and the GoalSpot wall.
		GameObject box = Host.Prefab("Box");
		box.AddComponent<Rigidbody>();
		box.AddComponent<Collider>();
		box.AddComponent<MeshRenderer>();
		box.AddComponent<BoxScript>();
		Clips(box, "BoxFall:1");
		Material steel = new Material { name = "Steel" };
		BoxMain boxMain = Add<BoxMain>("BoxMain");
		// BoxMain turns the keeper off and moves the goal.
		boxMain.ToDesactivate = new[] { keeper };
		boxMain.Tomove = goal;
		BoxInstantiator pyramid = Add<BoxInstantiator>("BoxInstantiator", boxMain.transform);
		pyramid.Boxes = 4;
		// The pyramid gets four boxes and two positions.
		pyramid.positions = new[] { new Vector3(-1, 0, -4), new Vector3(1, 0, -4) };
		pyramid.SteelMaterial = steel;
		pyramid.prefab = box;
		GoalSpotMode goalSpot = Add<GoalSpotMode>("GoalSpotMode");
		// GoalSpot stands one unit in front of the mouth and reuses the same steel material and
		// box prefab.
		goalSpot.transform.position = new Vector3(0, 0, -1);
		goalSpot.Boxes = 8;
		goalSpot.SteelMaterial = steel;
		goalSpot.prefab = box;
		goalSpot.goalKeeper = keeper;

		CircleModeActivator circles = Add<CircleModeActivator>("CircleModeActivator");
		circles.circles = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			circleScript ring = Add<circleScript>("Circle" + (i + 1));
			ring.gameObject.AddComponent<Collider>();
			Clips(ring.gameObject, "CircleAnim2:0.5", "CircleAnim3:0.5");
			Obj("Ring", ring.transform);
			Obj("Glow", ring.transform);
			ring.Multiplicator = Add<SpriteRenderer>("Multiplicator", ring.transform);
			ring.Spritess = new[] { new Sprite { name = "x1" }, new Sprite { name = "x2" }, new Sprite { name = "x3" } };
			// The positions mirror across x = 0: i = 0 gives (-2, -0.5, 14) and (-1, 0, 18), and i
			// = 1 gives (2, -0.5, 14) and (1, 0, 18).
			ring.Positions = new[] { new Vector3(-2 + 4 * i, -0.5f, 14), new Vector3(-1 + 2 * i, 0, 18) };
			circles.circles[i] = ring.gameObject;
		}

		// The target: CanvasModoDiana's first child's first child, as the challenge level finds it.
		Transform dianaCanvas = Obj("CanvasModoDiana").transform;
		DianaActivator dianaActivator = Add<DianaActivator>("DianaActivator", dianaCanvas);
		DianaScript diana = Add<DianaScript>("Diana", dianaActivator.transform);
		// The target starts hidden, and DianaActivator keeps it as MyChild.
		diana.gameObject.SetActive(false);
		dianaActivator.MyChild = diana.gameObject;
		diana.Positions = new[] { new Vector3(-2, 1.6f, 0), new Vector3(2, 1.6f, 0), new Vector3(0, 1.2f, 0) };
		Animation dianaMoves = Clips(diana.gameObject, "DianaMove1:2", "DianaMove2:2");
		diana.Anims = new[] { dianaMoves.GetClip("DianaMove1"), dianaMoves.GetClip("DianaMove2") };
		diana.dianaCenter = Add<MeshRenderer>("Center", diana.transform);
		diana.dianaMiddle = Add<MeshRenderer>("Middle", diana.transform);
		diana.dianaOutZone = Add<MeshRenderer>("OutZone", diana.transform);

		// The level's data when Home sent none.
		GameObject debug = Obj("DebugLevel", null, false);
		// The debug object is inactive, with LevelInt 1.
		debug.AddComponent<LevelData>().LevelInt = 1;
		DebugLevel debugLevel = debug.AddComponent<DebugLevel>();
		debugLevel._isDebug = true;
		// Resources.Load returns null when there is no asset at that path.
		debugLevel.debugLevelData = Resources.Load<LevelSystem.Level>("Levels/Level1");

		LevelLoader loader = Add<LevelLoader>("LoadingScreen");
		GameObject loading = Obj("Loading", loader.transform, false);
		Clips(loading, "LoadingIn:0.5");
		loading.AddComponent<CanvasGroup>();
		loader.LoadingScreen = loading;
		loader.LoadingBar = Add<Scrollbar>("LoadingBar", loading.transform);

		LevelManager level = Add<LevelManager>("GameManagerCanvas");
		Transform canvas = level.transform;
		level.debugLevel = debugLevel;
		level.goalKeeper = gk;
		level.goalSpot = goalSpot;
		level.diana = diana;
		level.loader = loader;
		level.pointsText = Text("Points", canvas);
		level.shootsText = Text("Shots", canvas);
		level.bar = Image("PointsBar", canvas);
		// A back reference, so the target can reach the level manager.
		diana.MainScript = level;
		BuildTopBar(canvas);
		// Found by the name BuildTopBar gives it, TopBar.
		Transform topBar = canvas.Find("TopBar");

		ContinueTimer offer = Add<ContinueTimer>("ContinueTimer", canvas);
		// The continue offer starts hidden and is reached through continueWindow.
		offer.gameObject.SetActive(false);
		level.continueWindow = offer.gameObject;
		Clips(offer.gameObject, "ContinueIn:0.5", "MiniShopIn:0.5");
		offer.Filler = Image("Filler", offer.transform);
		// GetComponent works because the Button helper adds an Image. "No" ends the level through
		// FinishLevel.
		offer.NoButt = Button("No", offer.transform, level.FinishLevel).GetComponent<Image>();
		offer.YesButt = Button("Yes", offer.transform, offer.OhTheyClickedYes).GetComponent<Image>();
		offer.rewIcon = Image("RewardIcon", offer.transform);
		offer.rewIcon.sprite = new Sprite { name = "Clock" };
		offer.shoeSprite = new Sprite { name = "Shoe" };
		offer.CostText = Text("Cost", offer.transform);
		offer.rewText = Text("Reward", offer.transform);
		offer.NoMoreDiamonds = Obj("MiniShop", offer.transform);

		BuildAfterGame(canvas, level, topBar, gameCamera, loading);

		TestingScript testing = Add<TestingScript>("TestingPanel", canvas);
		testing.gameObject.SetActive(false);
		testing.shootScript = shoot;
		testing.gk = gk;
		// Fifteen values, one for each row name below.
		testing.values = new float[15];
		Button("Apply", testing.transform, testing.ApplyValues);
		Transform rows = Obj("Values", testing.transform).transform;
		foreach (string name in new[] { "BallControlLimit", "MinDistance", "FactorUp", "FactorDown", "FactorLeftRight", "FactorLeftRightMultiply", "SpeedMin", "SpeedMax", "DistanceMinZ", "DistanceMaxZ", "DistanceMinX", "DistanceMaxX", "Mass", "Drag", "GKLevel" })
		{
			Transform row = Obj(name, rows).transform;
			Text("Label", row, name);
			// Each row has a label showing its name and an input field.
			Add<InputField>("Field", row);
		}
		Button("Close", testing.transform, () => testing.gameObject.SetActive(false));
		Button("TestingButton", canvas, () => testing.gameObject.SetActive(true));
	}

	static void BuildAfterGame(Transform canvas, LevelManager level, Transform topBar, Camera gameCamera, GameObject loading)
	{
		AfterGameScript after = Add<AfterGameScript>("AfterGame", canvas);
		after.gameObject.SetActive(false);
		level.afterGame = after;
		Transform t = after.transform;
		Clips(after.gameObject, "AfterGameIn:0.5", "AfterGameOut:0.5");
		after.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "BarFill" };
		after.lvlManager = level;
		after.gameCamera = gameCamera;
		after.loadingScreen = loading;
		// The Animation exists because BuildTopBar ran Clips on the bar. Coins and Lives are the
		// names BuildTopBar gives.
		after.topBar = topBar.GetComponent<Animation>();
		after.topBarCoin = topBar.Find("Coins");
		after.topBarHeart = topBar.Find("Lives");
		after.animationTime = 3;
		after.levelIntText = Text("LevelInt", t);
		after.levelCompletedText = Text("LevelCompleted", t, "Level Completed");
		after.totalCoinsAmountText = Text("TotalCoins", Obj("Coins", t).transform);
		// The final coin shares the Coins parent with the total text and starts 100 below it.
		after.finalCoin = Image("FinalCoin", after.totalCoinsAmountText.transform.parent);
		after.finalCoin.transform.localPosition = new Vector3(0, -100, 0);
		after.barFiller = Image("BarFiller", t);
		// The bar starts empty.
		after.barFiller.fillAmount = 0;
		after.banda = Image("Banda", t);
		after.copa = Image("Copa", t);
		after.corona = Image("Corona", t);
		after.fondo = Image("Fondo", t);
		after.bandaGris = new Sprite { name = "BandaGris" };
		after.copaGris = new Sprite { name = "CopaGris" };
		after.coronaGris = new Sprite { name = "CoronaGris" };
		after.fondoGris = new Sprite { name = "FondoGris" };
		after.starOn = new Sprite { name = "StarOn" };
		after.chestOn = new Sprite { name = "ChestOpen" };
		after.coinSprite = new Sprite { name = "Coin" };
		after.heartSprite = new Sprite { name = "Heart" };
		after.coinSound = new AudioClip { name = "Coin" };
		after.heartSound = new AudioClip { name = "Heart" };
		after.sources = new[] { Add<AudioSource>("Source1", t), Add<AudioSource>("Source2", t) };

		// Coins fly from each chest's grandparent, the screen itself.
		Transform stars = Obj("Stars", t).transform;
		Transform chests = Obj("Chests", t).transform;
		after.star = new Image[3];
		after.chest = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			after.star[i] = Image("Star" + (i + 1), stars);
			after.star[i].color = Color.grey;
			Clips(after.star[i].gameObject, "StarIn:0.3");
			after.chest[i] = Image("Chest" + (i + 1), chests);
			// Chests sit at x = -100, 0 and 100, at y = 100. Stars start grey.
			after.chest[i].transform.localPosition = new Vector3(-100 + 100 * i, 100, 0);
			Clips(after.chest[i].gameObject, "ChestOpen:0.3");
		}

		GameObject coin = Host.Prefab("CoinFlight");
		coin.AddComponent<Image>();
		after.thePrefab = coin.AddComponent<CoinToTarget>();

		// 0 and 2 go Home, 1 retries, 3 doubles the coins.
		after.finalButtons = new[]
		{
			Button("HomeFailed", t, () => after.LoadNextScene(true)).gameObject,
			Button("Retry", t, () => after.LoadNextScene(false)).gameObject,
			Button("Home", t, () => after.LoadNextScene(true)).gameObject,
			Button("Collectx2", t, after.DoCollectx2).gameObject
		};
		// Every final button starts hidden, and its Image comes from the Button helper.
		after.toLockButtons = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			after.finalButtons[i].SetActive(false);
			after.toLockButtons[i] = after.finalButtons[i].GetComponent<Image>();
		}
		// The heart and the life cost sit on Retry, button 1.
		after.buttonHeart = Image("Heart", after.finalButtons[1].transform);
		after.livesCostText = Text("LivesCost", after.finalButtons[1].transform);

		RouletteScript roulette = Add<RouletteScript>("Roulette", t);
		Clips(roulette.gameObject, "RouletteIn:0.5");
		// Collecting from the roulette goes Home.
		Button("RouletteCollect", roulette.transform, () => after.LoadNextScene(true));
		after.ruleta = roulette;
	}
}
