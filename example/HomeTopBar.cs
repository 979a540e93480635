// The top bar: hearts with their recharge time, coins, diamonds and super shots, the info panel,
// the shop button's exclamation, the refill price and the next stage's star requirement.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void BuildTopBar(Transform parent)
	{
		// The bar gets its in and out clips.
		TopBarControl bar = Add<TopBarControl>("TopBar", parent);
		Transform t = bar.transform;
		Clips(bar.gameObject, "TopBarMenuIn:0.5", "TopBarMenuOut:0.5");

		Image lives = Image("Lives", t);
		CheckForLives check = lives.gameObject.AddComponent<CheckForLives>();
		check.Heart = new Sprite { name = "Heart" };
		check.BrokenHeart = new Sprite { name = "BrokenHeart" };
		lives.sprite = check.Heart;
		// Clips returns the lives Animation, and only HeartCharge is kept in animClip.
		bar.animClip = Clips(lives.gameObject, "LonelyStarAnim:1", "HeartCharge:0.3").GetClip("HeartCharge");
		bar.LivesText = Text("LivesText", lives.transform);
		bar.rechargeTimeText = Text("RechargeTime", lives.transform);
		Text("DiamondPrice", lives.transform).gameObject.AddComponent<DiamondPrice>();

		// Each text sits inside its icon image. BuildHome uses CoinsText and Diamonds as flight
		// targets, and the after-game screen finds Coins and Lives by name, so these names must
		// stay.
		bar.CoinsText = Text("CoinsText", Image("Coins", t).transform);
		bar.Diamonds = Text("DiamondsText", Image("Diamonds", t).transform);
		bar.FireBalls = Text("FireBallsText", Image("FireBalls", t).transform);

		TopPannelInfo info = Add<TopPannelInfo>("InfoPanel", t);
		info.CoinsText = Text("InfoCoins", info.transform);
		info.SuperShotsText = Text("InfoSuperShots", info.transform);
		info.LivesText = Text("InfoLives", info.transform);

		Button shop = Button("ShopButton", t);
		Image exclamation = Image("Exclamation", shop.transform);
		// The exclamation starts hidden.
		exclamation.enabled = false;
		Exclamation1 pulse = exclamation.gameObject.AddComponent<Exclamation1>();
		Clips(Image("ShopIcon", shop.transform).gameObject, "ShopIconPulse:1");
		// BuildShop finds this button by its name ShopButton and adds the open listeners to it.
		shop.onClick.AddListener(pulse.StopAnim);

		Button nextStage = Button("NextStage", t);
		// Starts locked, and StarsReqForNextStage holds the 30-star threshold and the button.
		nextStage.interactable = false;
		StarsReqForNextStage stars = Add<StarsReqForNextStage>("StarsReq", nextStage.transform);
		stars.reqstars = 30;
		stars.MyText = Text("StarsText", stars.transform);
		stars.Lock = Image("Lock", nextStage.transform);
		stars.MyButton = nextStage.gameObject;
	}
}
