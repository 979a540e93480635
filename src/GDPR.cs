/*
 * Starts loading Home 0.6 s in but holds its activation until the player accepts, then saves GDPR
 * as 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GDPR : MonoBehaviour
{

    AsyncOperation loading;

	IEnumerator Start () {
	    yield return new WaitForSeconds(0.6f);
	    if (loading == null)
	    {
	        loading = SceneManager.LoadSceneAsync("Home");
	        loading.allowSceneActivation = false;
        }
	}

    public void OnLinkButton()
    {
    }

    public void OnAcceptButton()
    {
        PlayerPrefs.SetInt("GDPR", 1);
        if (loading != null)
        {
            loading.allowSceneActivation = true;
        }
        else
        {
            // Accepting before the preload starts loads Home directly, and the null check in Start
            // then skips a second load.
            loading = SceneManager.LoadSceneAsync("Home");
        }
    }

}
