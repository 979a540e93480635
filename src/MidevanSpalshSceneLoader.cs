/*
 * Logs in to the game service first when the GPGSLogged preference is 1, then asks AdinCube for
 * consent after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using AdinCube;

/// <summary>
/// Waits TimeToWait seconds, then asks for consent; its answer loads MainScene.
/// </summary>
public class MidevanSpalshSceneLoader : MonoBehaviour
{

	[SerializeField] public string MainScene = null;
    public int TimeToWait;

	void OnEnable()
	{
	}

    void OnDisable()
    {
    }

	IEnumerator Start()
	{
        if (PlayerPrefs.GetInt("GPGSLogged") == 1)
        {
            GPGSManager.Instance.Login();
        }

        yield return new WaitForSeconds(TimeToWait);
        AdinCube.UserConsent.Ask();
    }

    void OnAskCompleted (AdinCube.UserConsent.Answer answer)
    {
		Debug.Log(answer);
        LoadScene();
	}

	/// <summary>
	/// An error is handled like an answer: it is logged and MainScene still loads.
	/// </summary>
	void OnAskError (string errorCode)
    {
		Debug.LogError(errorCode);
        LoadScene();
	}

    void LoadScene() {
		// Both flags are set to 1 whatever the consent answer was.
		PlayerPrefs.SetInt("GDPR", 1);
		PlayerPrefs.SetInt("PlayerRated", 1);
		SceneManager.LoadSceneAsync(MainScene);
	}
}
