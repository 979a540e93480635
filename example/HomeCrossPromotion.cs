/*
 * Builds the home screen's cross-promotion widgets. It creates a database asset at runtime with a
 * game id and two JSON URLs under one base, plus a hidden promotion panel with images, texts and
 * play and close buttons. It also adds a second component that shares the database and a banner
 * with a hidden panel, then puts a login button on the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	const string PromoHost = "http://promo-host.example/crosspromotion/";

	static partial void BuildCrossPromotion(Transform canvas)
	{
		// CreateInstance makes the asset in memory, and both promotion components get this one
		// instance.
		CrossPromotion_Database database = ScriptableObject.CreateInstance<CrossPromotion_Database>();
		database.gameID = 1;
		database.jsonRawURL = PromoHost + "games.json";
		database.jsonConstantsRawURL = PromoHost + "featured.json";

		CrossPromotion promotion = Add<CrossPromotion>("CrossPromotion", canvas);
		promotion.crossPromotion_Database = database;
		promotion.Panel_CrossPromotion = Obj("Panel_CrossPromotion", promotion.transform, false);
		Transform panel = promotion.Panel_CrossPromotion.transform;
		promotion.Image_Background = Image("Image_Background", panel);
		promotion.Image_Frame = Image("Image_Frame", panel);
		promotion.Image_Tag = Image("Image_Tag", panel);
		promotion.Text_Corner = Text("Text_Corner", panel, "NEW");
		promotion.gameName = Text("GameName", panel, "");
		Button("PromoPlay", panel, promotion.OpenPlatformStore);
		Button("PromoClose", panel, promotion.CloseCrossPromotion);
		Add<CrossPromotionCons>("CrossPromotionCons", canvas).crossPromotion_Database = database;

		CrossPromoScript banner = Add<CrossPromoScript>("CrossPromoBanner", canvas);
		Transform bannerPanel = Obj("BannerPanel", banner.transform, false).transform;
		banner.img = Add<RawImage>("BannerImage", bannerPanel);
		banner.playButton = Button("BannerPlay", bannerPanel, banner.OnClickPlay);
		Button("BannerQuit", bannerPanel, banner.OnClickQuit);

		Button("FBLoginButton", canvas, () => FacebookManager.Instance.FBLogin());
	}
}
