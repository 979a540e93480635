/*
 * Loads a scene asynchronously behind a loading screen and drives its progress bar. Before loading
 * it saves game data and, when a Facebook user is signed in, updates their database record.
 * LoadDone is set once the scene has finished loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {

	public GameObject LoadingScreen;
	public Scrollbar LoadingBar;

	public bool LoadDone;

	public void LoadMyLevel (string levelname, bool NoTransition = false) {
		if (LoadingScreen != null) {
			LoadingScreen.SetActive (true);
				}

		StartCoroutine(LevelCoroutine(levelname, NoTransition));
			
		
	}

	IEnumerator LevelCoroutine(string loadthislevel, bool NoTransition = false){
		if (NoTransition) {
			// With NoTransition, the fade animation is switched off and the screen is shown fully
			// opaque at once. The animation is re-enabled after loading.
			LoadingScreen.GetComponent<Animation> ().enabled = false;
			LoadingScreen.GetComponent<CanvasGroup> ().alpha = 1f;
		}

		DataSaver.instance.SaveData ();
		if (FacebookManager.Instance.IsUserLogged ()) {
			DataBaseManager.Instance.UpdateUserData(false);
				}

		// WaitForSeconds uses scaled time, so a paused game (timeScale 0) would never get past the
		// wait below.
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.5f);
		AsyncOperation async = SceneManager.LoadSceneAsync (loadthislevel);

		while (!async.isDone) {
			// Unity reports load progress up to 0.9 before activation, so dividing by 0.9 fills
			// the bar. For example, progress 0.45 shows as 0.5.
			LoadingBar.size = async.progress/0.9f;
			yield return null;
		}
		
		
		if(async.isDone)
			LoadDone = true;

		if (NoTransition) {
			LoadingScreen.GetComponent<Animation> ().enabled = true;
		}
	}
}
