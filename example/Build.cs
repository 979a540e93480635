// The host's scene builders share these helpers: scenes are built in code, with just the objects,
// names and references the game's scripts use.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	// The game server stand-in, set before the first scene loads.
	public static string ServerUrl = "http://127.0.0.1:8085/";

	static partial void BuildTopBar(Transform parent);
	static partial void BuildChallengeSettings(GameObject settings);
	static partial void BuildChallengeBrowser(Transform canvas);
	static partial void BuildCrossPromotion(Transform canvas);
	static partial void BuildHome();
	static partial void BuildLevel1();
	static partial void BuildChallengeLevel();

	public static void RegisterAll()
	{
		Host.RegisterScene("Splash", BuildSplash);
		Host.RegisterScene("GDPR", () => Add<GDPR>("GDPR"));
		Host.RegisterScene("Home", () => BuildHome());
		Host.RegisterScene("Level1", () => BuildLevel1());
		Host.RegisterScene("ChallengeLevel", () => BuildChallengeLevel());
	}

	// Starts the game as the device would: a save folder, the scenes, then the splash.
	public static void Start(string saveFolder, TextWriter log)
	{
		Host.Reset(saveFolder, Path.Combine(saveFolder, "Assets"));
		Host.Log = log;
		RegisterAll();
		Host.LoadScene("Splash");
		Host.Run(1);
	}

	static void BuildSplash()
	{
		// FacebookManager wakes first: the save's offline hearts ask it whether to sync.
		Add<FacebookManager>("FacebookManager");
		Add<DataSaver>("Saver");
		Add<DataBaseManager>("DataBaseManager").server_url = ServerUrl;
		Add<GPGSManager>("GPGSManager");
		Add<MacroAdsManager>("MacroAdsManager");
		BuildChallengeSettings(Add<ChallengeLevelSettings>("ChallengeSettings").gameObject);
		MidevanSpalshSceneLoader loader = Add<MidevanSpalshSceneLoader>("SplashLoader");
		loader.MainScene = "GDPR";
		loader.TimeToWait = 0;
		Add<SoundSplashManager>("SplashSound").gameObject.AddComponent<AudioSource>();
	}

	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return Add<Image>(name, parent);
	}

	public static Button Button(string name, Transform parent, UnityAction onClick = null)
	{
		Button b = Add<Button>(name, parent);
		b.gameObject.AddComponent<Image>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	// The ball both level scenes kick: tagged Ball, with its Rigidbody and Collider.
	static Shoot Ball(Vector3 position)
	{
		GameObject ball = Obj("Ball_AI");
		ball.tag = "Ball";
		ball.transform.position = position;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		return ball.AddComponent<Shoot>();
	}

	// Clips given as "name:length" in seconds.
	public static Animation Clips(GameObject go, params string[] clips)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string c in clips)
		{
			string[] p = c.Split(':');
			AnimationClip clip = new AnimationClip();
			clip.name = p[0];
			clip.length = p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
			a.AddClip(clip, p[0]);
		}
		return a;
	}
}
