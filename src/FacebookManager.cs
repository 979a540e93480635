/*
 * Keeps one FacebookManager alive across scene loads; a later copy destroys its own GameObject in
 * Awake. A successful Facebook sign-in asks DataBaseManager for the user. When a later
 * max-progress get or set succeeds, the home canvas is told the player is logged. The row id is
 * only stored here and is set from outside through SetUserId.
 */
using UnityEngine;
using Facebook;

/// <summary>
/// Persistent singleton around the Facebook sign-in and the player's cloud row id.
/// </summary>
public class FacebookManager : MonoBehaviour {

	static FacebookManager instance;

	int userId;

	public static FacebookManager Instance {
		get { return instance; }
	}

	void Awake () {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	void OnEnable () {
		DataBaseManager.onDBEvent += OnDBEvent;
	}

	void OnDisable () {
		DataBaseManager.onDBEvent -= OnDBEvent;
	}

	public void FBLogin () {
		FB.LogIn ((bool success) => {
			if (success)
				DataBaseManager.Instance.GetUser ();
		});
	}

	public void FBLogOut () {
		FB.LogOut ();
	}

	public bool IsUserLogged () {
		return FB.IsLoggedIn;
	}

	public string GetFBId () {
		return FB.UserId;
	}

	public int GetUserId () {
		return userId;
	}

	public void SetUserId (int id) {
		userId = id;
	}

	void OnDBEvent (DataBaseManager.TypeOfRequest request, bool success) {
		// Only the two max-progress requests end the sign-in; the loaded scene must hold an active
		// object named Canvas with a HomeStartActionController.
		if (success && (request == DataBaseManager.TypeOfRequest.GET_MAXPROGRESS || request == DataBaseManager.TypeOfRequest.SET_MAXPROGRESS))
			GameObject.Find ("Canvas").GetComponent<HomeStartActionController> ().Logged ();
	}
}
