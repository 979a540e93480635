/*
 * Delays playback on another Animation component by timeToWait seconds, or plays a named clip on
 * it and deactivates this object once that clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class AnimationChain : MonoBehaviour {

	public Animation nextAnim = null;
	public float timeToWait;

	public void Chain(string animToPlay){
		StartCoroutine(Animate(animToPlay));
	}

	private IEnumerator Animate(string animToPlay){
		yield return new WaitForSeconds(timeToWait);
		if(nextAnim != null)
        {
			// An empty name plays the component's default clip instead of a named one.
			if (animToPlay != string.Empty)
			{
				nextAnim.Play(animToPlay);
			}
			else
			{
				nextAnim.Play();
			}
		}
		else Debug.Log("ChainStopped");
	}

    public void PlayAnimAndDisable(string animToPlay)
    {
        StartCoroutine(AnimateAndDisable(animToPlay));
    }

    private IEnumerator AnimateAndDisable(string animToPlay)
    {
        nextAnim.Play(animToPlay);
        yield return new WaitForSeconds(nextAnim.GetClip(animToPlay).length);
        this.gameObject.SetActive(false);
    }
}
