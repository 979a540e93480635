// Stand-in for the Facebook SDK's sign-in: a local user whose id comes from FB_USER_ID ("local-user" when unset).
using System;
using UnityEngine;

namespace Facebook
{
	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; }

		public static void LogIn(Action<bool> callback)
		{
			UserId = Environment.GetEnvironmentVariable("FB_USER_ID");
			if (string.IsNullOrEmpty(UserId)) UserId = "local-user";
			IsLoggedIn = true;
			Debug.Log("Facebook: logged in as " + UserId);
			if (callback != null) callback(true);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			UserId = null;
			Debug.Log("Facebook: logged out");
		}
	}
}
