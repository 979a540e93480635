/*
 * Builds the home scene on a canvas carrying HomeStartActionController. It adds the top bar, a
 * loading screen, the shop, and a level details window wired both ways to a ten-button map. It
 * then adds the chest, the bot window with missions and statistics, the gift with its reward and
 * coin and diamond flights, the challenge browser and the cross-promotion. Each helper returns
 * what the home controller or another builder needs. A shared coin prefab and the top bar's coin
 * and diamond texts serve as flight targets. Order matters: BuildShop reuses the top bar's
 * ShopButton, so the top bar comes first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void BuildHome()
	{
		HomeStartActionController home = Add<HomeStartActionController>("Canvas");
		Transform canvas = home.transform;
		BuildTopBar(canvas);
		// The true argument also searches inactive children. Without a bar, coins fly to a new
		// CoinsTarget object and diamonds reuse that same transform.
		TopBarControl bar = canvas.GetComponentInChildren<TopBarControl>(true);
		Transform coins = bar != null ? bar.CoinsText.transform : Obj("CoinsTarget", canvas).transform;
		Transform diamonds = bar != null ? bar.Diamonds.transform : coins;

		// LevelData and DebugLevel share one object.
		Add<LevelData>("LevelData").gameObject.AddComponent<DebugLevel>();
		LevelLoader loader = Add<LevelLoader>("LoadingScreen");
		loader.LoadingScreen = Window("LoadingPanel", loader.transform, "LoadingIn:0.5");
		loader.LoadingScreen.AddComponent<CanvasGroup>();
		loader.LoadingBar = Add<Scrollbar>("LoadingBar", loader.LoadingScreen.transform);
		GameObject eventSystem = Obj("EventSystem");
		// This prefab is shared by the level details and all nine missions.
		CoinToTarget coinPrefab = Host.Prefab("CoinToTarget").AddComponent<CoinToTarget>();
		coinPrefab.gameObject.AddComponent<Image>();
		EmailSender email = Add<EmailSender>("EmailSender");
		Button("FeedbackButton", canvas, email.EmailUsChallengesCompleted);

		CustomizationManager shop = BuildShop(canvas);
		LevelDetails details = BuildLevelDetails(canvas, coinPrefab);
		LevelSystem map = Add<LevelSystem>("Map", canvas);
		map.levelDetails = details;
		details.lvlSys = map;
		// The map buttons are children of SaverMap, not of the map itself.
		details.SaverMap = Add<ScrollMapPosition>("MapContent", map.transform);
		for (int i = 1; i <= 10; i++)
		{
			// Copying the loop variable gives each lambda its own level. MapLevel3 sits at y = 600
			// and sends 3.
			int level = i;
			Button("MapLevel" + level, details.SaverMap.transform, () => map.SendData(level)).transform.localPosition = new Vector3(0, 200 * level, 0);
		}

		// The chest needs the shop built above, and the bot window needs the coin prefab, the coin
		// target and the event system.
		home.chestScript = BuildChest(canvas, home, shop);
		home.tutDesactivate = BuildBotWindow(canvas, home, coinPrefab, coins, eventSystem).gameObject;
		// rateWindow holds the AnimationCloser that BuildGift returns, not the reward window.
		home.rateWindow = BuildGift(canvas, home, coins, diamonds).gameObject;
		home.levelSystem = map;
		home.loader = loader;
		home.tutBlocker = Obj("TutorialBlocker", canvas, false);

		BuildChallengeBrowser(canvas);
		BuildCrossPromotion(canvas);
	}

	static ChestRewardController BuildChest(Transform canvas, HomeStartActionController home, CustomizationManager shop)
	{
		ChestRewardController chest = Add<ChestRewardController>("Chest", canvas);
		Transform c = chest.transform;
		Clips(chest.gameObject, "ChestBg:1", "ChestUnlock:1", "ChestCollect:1");
		chest.gameObject.AddComponent<AudioSource>();
		chest.topPart = Image("ChestTop", c);
		// ChestState0 and ChestState1.
		chest.states = Sprites("ChestState", 2);
		chest.itemImage = Image("ChestItem", c);
		chest.starsText = Text("ChestStars", c);
		chest.starsBar = Image("ChestBar", c);
		chest.reciverStar = Obj("ReciverStar", c);
		Clips(chest.reciverStar, "StarIn:0.3");
		// Four stars, each inactive and each with its own ParticleSystem.
		chest.stars = Enumerable.Range(0, 4).Select(i => Obj("ChestStar" + i, c, false)).ToArray();
		foreach (GameObject star in chest.stars) star.AddComponent<ParticleSystem>();
		chest.chestButton = Button("ChestButton", c, chest.CollectChest);
		chest.textureTaker = shop;
		chest.startActions = home;
		// itemLocation: (gear type, item); the thresholds count from the previous item.
		int[,] items = { { 0, 8, 3 }, { 1, 8, 5 }, { 2, 8, 7 }, { 3, 8, 9 }, { 0, 9, 12 }, { 1, 9, 15 }, { 2, 9, 20 }, { 3, 9, 25 } };
		// Each row becomes one Item: columns 0 and 1 form itemLocation, and column 2 is starsReq.
		// Row 0 gives (0, 8) with 3 stars, and the eight rows give eight items.
		chest.items = Enumerable.Range(0, items.GetLength(0)).Select(i => new ChestRewardController.Item { itemLocation = new Vector2(items[i, 0], items[i, 1]), starsReq = items[i, 2] }).ToArray();
		return chest;
	}

	// The gift pays its coins (B) through the reward window and its diamonds (A) through the diamond
	// flight; the coin flight only shows the coins going up.
	static AnimationCloser BuildGift(Transform canvas, HomeStartActionController home, Transform coins, Transform diamonds)
	{
		WindowReward reward = Add<WindowReward>("RewardWindow", canvas);
		reward.B = Text("RewardB", reward.transform);
		// The Image comes from the Button helper, and GiftScript goes on the button's own object.
		GiftScript gift = Button("Gift", canvas).gameObject.AddComponent<GiftScript>();
		gift.GetComponent<Button>().onClick.AddListener(gift.StartWindow);
		Clips(gift.gameObject, "GiftPulse:1");
		// At scale zero the gift shows nothing until something scales it up.
		gift.transform.localScale = Vector3.zero;
		gift.rewardLevel = 4;
		gift.rewAmountA = 5;
		gift.rewAmountB = 250;
		gift.rewWindow = reward;
		gift.homeStarter = home;
		CoinMoveMenu coinBurst = Add<CoinMoveMenu>("CoinBurst", canvas);
		coinBurst.gameObject.AddComponent<Image>();
		coinBurst.Target = coins;
		coinBurst.speed = 40;
		coinBurst.ExplosionRange = 10;
		DiamondMove diamondBurst = Add<DiamondMove>("DiamondBurst", canvas);
		diamondBurst.gameObject.AddComponent<Image>();
		diamondBurst.audioSource = diamondBurst.gameObject.AddComponent<AudioSource>();
		diamondBurst.Target = diamonds;
		diamondBurst.speed = 40;
		// rewAmountA is an int and is copied here, so a later change to it does not reach
		// PointsToGive.
		diamondBurst.PointsToGive = gift.rewAmountA;
		AnimationCloser rate = Add<AnimationCloser>("RateWindow", canvas);
		Clips(rate.gameObject, "CloseAnim:0.3");
		Button("RateClose", rate.transform, rate.CloseWindow);
		// Runs after Collect: it turns both flights on and asks the rate window to CheckOpen.
		Button("RewardCollect", reward.transform, reward.Collect).onClick.AddListener(() =>
		{
			coinBurst.gameObject.SetActive(true);
			diamondBurst.gameObject.SetActive(true);
			rate.CheckOpen();
		});
		// All four start inactive after wiring, so the flights show only when RewardCollect turns
		// them on.
		foreach (Component window in new Component[] { reward, coinBurst, diamondBurst, rate }) window.gameObject.SetActive(false);
		return rate;
	}

	static Sprite[] Sprites(string name, int count)
	{
		// Names run from 0, so ("ChestState", 2) gives ChestState0 and ChestState1.
		return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
	}

	static Material[] Materials(string name, int count)
	{
		// Names run from 0 in the same way, as ViewGear0 to ViewGear3.
		return Enumerable.Range(0, count).Select(i => new Material { name = name + i }).ToArray();
	}

	// An inactive window with its clips.
	static GameObject Window(string name, Transform parent, params string[] clips)
	{
		// The window starts inactive, and its clips are added through Clips.
		GameObject go = Obj(name, parent, false);
		Clips(go, clips);
		return go;
	}

	static Text[] Texts(Transform parent, string[] names, string suffix)
	{
		// One text per name with the suffix, as "Shots" plus "Value" giving ShotsValue.
		return names.Select(n => Text(n + suffix, parent)).ToArray();
	}

	static LevelDetails BuildLevelDetails(Transform canvas, CoinToTarget coinPrefab)
	{
		// The details window starts inactive with its LvlDetails clip.
		LevelDetails details = Window("LevelDetails", canvas, "LvlDetails:0.2").AddComponent<LevelDetails>();
		Transform d = details.transform;
		details.ModeTitle = Text("ModeTitle", d);
		details.LevelNumberText = Text("LevelNumber", d);
		details.CostRewText = Text("Cost", d);
		details.normalLevel = Obj("NormalLevel", d);
		Transform n = details.normalLevel.transform;
		details.Icon = Image("ModeIcon", n);
		details.BronzeReqText = Text("BronzeReq", n);
		details.SilverReqText = Text("SilverReq", n);
		details.GoldReqText = Text("GoldReq", n);
		details.BronzeRewText = Text("BronzeRew", n);
		details.SilverRewText = Text("SilverRew", n);
		details.GoldRewText = Text("GoldRew", n);
		details.tournamentLevel = Obj("TournamentLevel", d, false);
		// TournamentPlay sits inside TournamentOpen within the tournament panel, and it calls the
		// same PrepareLevelToLoad as PlayButton.
		Button("TournamentPlay", Obj("TournamentOpen", details.tournamentLevel.transform).transform, details.PrepareLevelToLoad);
		Obj("TournamentLocked", details.tournamentLevel.transform);
		details.bandera = Image("Flag", details.tournamentLevel.transform);
		details.Stars1 = Obj("Stars1", d, false);
		details.Stars2 = Obj("Stars2", d, false);
		details.Stars3 = Obj("Stars3", d, false);
		// Eight mode icons and two flags.
		details.Icons = Sprites("ModeIcon", 8);
		details.Banderas = Sprites("Flag", 2);
		details.heartSprite = new Sprite { name = "Heart" };
		details.LifeTopBar = Image("LifeTopBar", d);
		details.playButtonLife = Image("PlayLife", d);
		details.LifeAnimationObject = Obj("LifeAnimation", d, false);
		details.objPref = coinPrefab;
		Button("PlayButton", n, details.PrepareLevelToLoad);
		Button("CloseDetails", d, details.CloseWindow);
		// ResetLives hangs off the canvas, not the details window, so it can show while details is
		// closed.
		AnimationCloser resetLives = Window("ResetLives", canvas, "CloseAnim:0.3").AddComponent<AnimationCloser>();
		Button("ResetLivesClose", resetLives.transform, resetLives.CloseWindow);
		details.ResetLives = resetLives.gameObject;
		return details;
	}

	static CallBotWindow BuildBotWindow(Transform canvas, HomeStartActionController home, CoinToTarget coinPrefab, Transform coins, GameObject eventSystem)
	{
		CallBotWindow botBar = Add<CallBotWindow>("BotBar", canvas);
		// An inactive window with an in clip and an out clip.
		BotWindowScript window = Window("BotWindow", canvas, "BotWindowIn:0.5", "BotWindowOut:0.8").AddComponent<BotWindowScript>();
		Transform w = window.transform;
		window.Title = Text("BotWindowTitle", w);
		window.Icon = Image("BotWindowIcon", w);
		window.callin = botBar;
		// content holds Empty, Travels, Missions and Statistics at indices 0 to 3. Items skips
		// Empty, so Items[0] is Travels.
		Transform[] content = new[] { "Empty", "Travels", "Missions", "Statistics" }.Select(name => Obj(name, w, false).transform).ToArray();
		window.Items = content.Skip(1).Select(t => t.gameObject).ToArray();
		// The window gets three icons here, and the bar gets five further down.
		window.Icons = Sprites("BotIcon", 3);
		// Closing runs the window's closeWindow, then the home controller's CloseBotWindow.
		Button("BotWindowClose", w, window.closeWindow).onClick.AddListener(home.CloseBotWindow);

		MissionInitializer missions = content[2].gameObject.AddComponent<MissionInitializer>();
		Image("BotBarBg", botBar.transform);
		window.butts = new[]
		{
			Button("TravelsButton", botBar.transform, () => botBar.CallMe(1)),
			Button("MissionsButton", botBar.transform, () => botBar.CallMe(2)),
			Button("StatisticsButton", botBar.transform, () => botBar.CallMe(3))
		};
		// The Missions button also initialises every mission.
		window.butts[1].onClick.AddListener(missions.InitializeAll);
		botBar.BotWindow = window.gameObject;
		botBar.title = window.Title;
		botBar.iconImage = window.Icon;
		botBar.icons = Sprites("BotIcon", 5);
		botBar.Content = content;
		// The start sequence's step for a complete mission: the window shows, already open or not.
		home.botButton = Button("MissionsAlert", botBar.transform, () => window.gameObject.SetActive(true));
		// Hidden at start, so the start sequence has to show it.
		home.botButton.gameObject.SetActive(false);

		Transform scroll = Obj("MissionsScroll", content[2]).transform;
		Clips(scroll.gameObject, "MoveUp:0.5");
		Transform list = Obj("MissionList", scroll).transform;
		// Every mission shares these two sources.
		AudioSource[] sounds = { scroll.gameObject.AddComponent<AudioSource>(), scroll.gameObject.AddComponent<AudioSource>() };
		Sprite coinSprite = new Sprite { name = "Coin" };
		// Nine rewards, so there are nine missions.
		int[] rewards = { 100, 120, 140, 160, 200, 240, 300, 400, 500 };
		missions.missions = new SingleMissionScript[rewards.Length];
		for (int i = 0; i < rewards.Length; i++)
		{
			SingleMissionScript m = Add<SingleMissionScript>("Mission" + (i + 1), list);
			Clips(m.gameObject, "OpenMission:0.3", "CloseMission:0.3");
			Transform row = Obj("Row", m.transform).transform;
			row.gameObject.AddComponent<CanvasGroup>();
			m.Title = Text("Title", row);
			m.Details = Text("Details", row);
			m.LoadingBar = Add<Scrollbar>("Progress", row);
			// The progress bar starts empty.
			m.LoadingBar.size = 0;
			m.CounterText = Text("Counter", row);
			m.Lock = Image("Lock", row);
			m.CoinsText = Text("Reward", row);
			m.sourceCoin = Image("RewardCoin", row).transform;
			GameObject holder = Obj("CollectHolder", row);
			Clips(holder, "CollectPulse:0.5");
			m.CollectButt = Button("Collect" + (i + 1), holder.transform, m.CollectClick);
			// Collect starts disabled.
			m.CollectButt.interactable = false;
			m.homeControler = home;
			// Mission i reads missionReqs[i + 1], so Mission1 uses index 1 with reward 100.
			// DataSaver.instance must already exist from the splash scene, and missionReqs needs
			// at least ten entries.
			m.MaxInt = DataSaver.instance.missionReqs[i + 1];
			m.Reward = rewards[i];
			m.coinSprite = coinSprite;
			m.thePrefab = coinPrefab;
			m.finalCoin = coins;
			m.eventSystem = eventSystem;
			m.audioSource = sounds;
			missions.missions[i] = m;
		}

		StatisticsScript stats = content[3].gameObject.AddComponent<StatisticsScript>();
		string[] rows = { "Shots", "Goals", "TopCorner", "PoleHits", "BestStreak", "MaxDistance", "SuperShots", "Missions", "Items", "Levels" };
		stats.Texts = Texts(content[3], rows, "Value");
		stats.Percents = Texts(content[3], rows, "Percent");
		// Nine missions from the rewards array, and 10 levels to match the map's ten buttons.
		stats.TotalMissions = rewards.Length;
		stats.TotalLevels = 10;
		stats.TotalItems = 40;
		return botBar;
	}

	static CustomizationManager BuildShop(Transform canvas)
	{
		CustomizationManager shop = Add<CustomizationManager>("Shop", canvas);
		Transform s = shop.transform;
		shop.gameObject.AddComponent<AudioSource>();
		// All four gear types share this one ten-entry price array, so each type also gets ten
		// sprites.
		int[] prices = { 0, 100, 150, 200, 300, 400, 500, 600, 0, 0 };
		shop.imagenes = new[] { "Shirt", "Pants", "Boots", "Ball" }.Select(n => new CustomizationManager.Objetos { imagen = Sprites(n, prices.Length), precio = prices }).ToArray();
		shop.tempMats = Materials("ViewGear", 4);
		shop.usingMats = Materials("PlayerGear", 5);
		shop.viewSocks = new Material { name = "ViewSocks" };
		shop.usingSocks = new Material { name = "PlayerSocks" };
		shop.viewEsf = new Material { name = "ViewSphereBall" };
		shop.usingEsf = new Material { name = "PlayerSphereBall" };
		shop.viewHex = new Material { name = "ViewHexBall" };
		shop.usingHex = new Material { name = "PlayerHexBall" };
		shop.sphereBall = Obj("SphereBall", s);
		shop.hexBall = Obj("HexBall", s);
		shop.checkedSprite = new Sprite { name = "Checked" };
		shop.lockedSprite = new Sprite { name = "Locked" };
		shop.toUnlockIcons = Sprites("UnlockHint", 4);

		GameObject panel = Obj("ShopPanel", s, false);
		Transform p = panel.transform;
		for (int i = 0; i < 4; i++)
		{
			int type = i;
			// Copying the index gives each tab its own type, 0 to 3.
			Button(new[] { "ShirtsTab", "PantsTab", "BootsTab", "BallsTab" }[i], p, () => shop.SelectItemsType(type));
		}
		shop.content = Obj("ShopContent", p).transform;
		for (int i = 0; i <= prices.Length; i++)
		{
			int item = i;
			Transform slot = Button("ShopItem" + item, shop.content, () => shop.SelectEquip(item)).transform;
			Image("Icon", slot);
			Image("Mark", slot);
		}
		shop.toDisable = Obj("BuyPanel", p, false);
		shop.priceText = Text("Price", shop.toDisable.transform);
		Button("BuyButton", shop.toDisable.transform, shop.PurchaseSelected);
		shop.unlockWarning = Obj("UnlockWarning", p, false);
		Image("UnlockIcon", shop.unlockWarning.transform);
		AnimationChain noCoins = Window("NoCoinsWindow", p, "NoCoinsOut:0.3").AddComponent<AnimationChain>();
		// The chain's next animation is the window's own Animation from Window.
		noCoins.nextAnim = noCoins.GetComponent<Animation>();
		Button("NoCoinsClose", noCoins.transform, () => noCoins.PlayAnimAndDisable("NoCoinsOut"));
		shop.noCoinsWindow = noCoins.gameObject;
		// Back saves the equipment first, then restores the current view and hides the panel.
		Button("ShopBack", p, shop.SaveEquipment).onClick.AddListener(() =>
		{
			shop.ViewCurrent();
			panel.SetActive(false);
		});
		// The top bar's shop button when the bar has one.
		Button open = canvas.GetComponentsInChildren<Button>(true).FirstOrDefault(b => b.name == "ShopButton") ?? Button("ShopButton", canvas);
		// These listeners join the StopAnim that BuildTopBar already added to the same button.
		open.onClick.AddListener(() => panel.SetActive(true));
		open.onClick.AddListener(shop.ShowEnterAd);
		return shop;
	}
}
