// Stand-in for Google Play Games: signs in a local player named by GPGS_PLAYER_NAME ("Player" when unset),
// whose avatar URL is GPGS_AVATAR_URL (empty when unset).
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			/// <summary>
			/// Ignores the scope, unlike the real builder, which adds it to those requested at
			/// sign-in.
			/// </summary>
			public Builder AddOauthScope(string scope)
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string userName { get; private set; }
		public string id { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			userName = Environment.GetEnvironmentVariable("GPGS_PLAYER_NAME");
			if (string.IsNullOrEmpty(userName)) userName = "Player";
			id = "local-player";
			authenticated = true;
			Debug.Log("Play Games: signed in as " + userName);
			if (callback != null) callback(true);
		}

		internal void SignOut()
		{
			authenticated = false;
			Debug.Log("Play Games: signed out");
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public ILocalUser localUser { get { return user; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public string GetServerAuthCode()
		{
			// A fixed code, where the real platform returns one issued by Google at sign-in.
			return user.authenticated ? "local-auth-code" : null;
		}

		public string GetUserDisplayName()
		{
			return user.authenticated ? user.userName : "";
		}

		public string GetUserImageUrl()
		{
			return user.authenticated ? Environment.GetEnvironmentVariable("GPGS_AVATAR_URL") ?? "" : "";
		}

		public void SignOut()
		{
			user.SignOut();
		}
	}
}
