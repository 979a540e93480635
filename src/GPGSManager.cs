/*
 * Keeps one persistent Google Play Games session object and reports sign-in results through static
 * callbacks. The first instance's Awake sets up the Play Games platform and makes it the active
 * social platform. Later duplicates destroy themselves. Login authenticates through
 * Social.localUser, records the result in `_isUserLogged` and the "GPGSLogged" PlayerPrefs key,
 * and starts a profile picture download that fires onPictureDownloaded when it ends. LogOut clears
 * the same state and reports false through onGPGSLogin.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPGSManager : MonoBehaviour {

	private static GPGSManager instance;

	/// <summary>
	/// Called with the outcome of Login and LogOut. Listeners must tolerate a false result when a
	/// user is already signed in.
	/// </summary>
	public static Action<bool> onGPGSLogin = null;
	public static Action onPictureDownloaded = null;

	private bool _isUserLogged = false;
	private Texture2D profilePic;

	public static GPGSManager Instance {
		get { return instance; }
	}

	/* ************************************************************************************
	PUBLIC
	************************************************************************************ */

	#region PUBLIC METHODS

	private void Awake () {
		
		// The first instance becomes the singleton and survives scene loads. Any later copy is
		// destroyed, so the platform is configured once per run.
		if (Instance == null) {
			_isUserLogged = false;

			instance = this;
			DontDestroyOnLoad(this.gameObject);

		
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
				.Builder()
					.AddOauthScope("profile")
					.Build();
			
			// Creation
			PlayGamesPlatform.InitializeInstance (config);
			// After Activate, Social.localUser in Login refers to the Play Games user.
			PlayGamesPlatform.Activate ();

		} else if (Instance != this) {
			Destroy(gameObject);       
			return;             
		}
	}

	public void Login () {
		// A repeated login is refused with a false callback rather than being ignored silently, so
		// listeners always hear back.
		if (_isUserLogged == true) {
			Debug.LogError ("User is already Logged!");
			if(onGPGSLogin != null) onGPGSLogin(false);
			return;
		}
		
		Social.localUser.Authenticate ((bool success) => {
			if(success) {
				_isUserLogged = true;
			
				StartCoroutine(StartPictureDownload());


				// Stores 1 on success and 0 on failure. LogOut also stores 0, so the key mirrors
				// the last known sign-in state across app restarts.
				PlayerPrefs.SetInt("GPGSLogged", 1);



			} else {
				_isUserLogged = false;

                 PlayerPrefs.SetInt("GPGSLogged", 0);



            }

			// Execute delegate method.
			if(onGPGSLogin != null) onGPGSLogin(success);
		});
	}

	public bool IsUserLogged () {
		return _isUserLogged;
	}

	public string GetServerAuthCode () {
		return PlayGamesPlatform.Instance.GetServerAuthCode ();
	}

	public string GetName () {
		return PlayGamesPlatform.Instance.GetUserDisplayName ();
	}

	public string GetAvatarURL () {
		return PlayGamesPlatform.Instance.GetUserImageUrl ();
	}

	internal void LogOut () {
		PlayGamesPlatform.Instance.SignOut ();
		_isUserLogged = false;

        PlayerPrefs.SetInt("GPGSLogged", 0);


        if (onGPGSLogin != null) onGPGSLogin(false);
	}

	/// <summary>
	/// Downloads the avatar from the URL that GetAvatarURL also returns. The picture is stored only
	/// if a texture came back; otherwise profilePic is set to null.
	/// </summary>
	private System.Collections.IEnumerator StartPictureDownload () {		
		WWW www = new WWW(PlayGamesPlatform.Instance.GetUserImageUrl());
		yield return www;

		if(www.texture != null) {
			profilePic = www.texture;
		} else {
			profilePic = null;
		}
		

		// The callback fires whether or not a picture was obtained, so listeners must check
		// GetProfilePic for null.
		if (onPictureDownloaded != null) onPictureDownloaded();
	}

	internal Texture2D GetProfilePic() {
		return profilePic;
	}

	/* ************************************************************************************
	PRIVATE
	************************************************************************************ */

	
	private void OnPlayFabLogin (bool success) {
		// Only a failed result while signed in triggers a logout. A failure while signed out
		// changes nothing.
		if (!success && _isUserLogged) {
			LogOut ();
		}
	}	

	#endregion
}
