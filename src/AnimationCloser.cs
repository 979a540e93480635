/*
 * Shows a window with a 40% chance and closes it with a sound and a timed animation. CheckOpen
 * rolls the chance on its first call only and reuses that roll afterwards. CloseWindow plays the
 * clip in openWindow and then, only when the object is active, runs a coroutine that plays
 * "CloseAnim" and deactivates the object once the clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class AnimationCloser : MonoBehaviour {

	int shouldOpen = 3;

	bool setUp;

	public AudioSource audioSource;
	public AudioClip openWindow;

	public void CheckOpen () {
		if (!setUp) {
			// Random.Range with int bounds excludes the upper bound, so this yields 0–9 and values
			// 0–3 pass the check below: 4 out of 10 outcomes.
			shouldOpen = Random.Range (0,10);
			setUp = true;
		}
		if(shouldOpen <= 3){
			gameObject.SetActive(true);
		}
	}

	public void CloseWindow () {
		if (audioSource != null) {
			audioSource.clip = openWindow;
			audioSource.Play ();
		}

		// StartCoroutine cannot run on an inactive object, so an already hidden window only plays
		// the sound.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (Close());
		}
	}

	IEnumerator Close(){
	       GetComponent<Animation>().Play ("CloseAnim");
		yield return new WaitForSeconds(GetComponent<Animation>().GetClip("CloseAnim").length);
		gameObject.SetActive (false);
	}

	public void PlayOpenSound () {
		if (audioSource != null) {
			audioSource.clip = openWindow;
			audioSource.Play ();
		}
	}
}
