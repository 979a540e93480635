/*
 * Coin that drifts toward a random point near its start for half a second, then flies to Target.
 * On arrival it pays the rounded PointsToGive into coins once, then grows by 7% and fades a little
 * each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinMoveMenu : MonoBehaviour
{
	public Transform Target;
	public float speed;
	public int ExplosionRange;
	public float PointsToGive;
	public bool reached0;
	private bool reached;
	private Vector3 prepos;

	IEnumerator Start()
	{
        speed += UnityEngine.Random.Range(1, 9);
        prepos = new Vector3(transform.position.x + UnityEngine.Random.Range(-ExplosionRange, ExplosionRange), transform.position.y + Random.Range(-ExplosionRange, ExplosionRange), 0);
		yield return new WaitForSeconds(0.5f);
        reached0 = true;
		
	}

	void Update()
	{
		if (!reached0)
        {
			// The rate is speed times 0.001: with speed 10 the lerp factor is 0.01 per second, so
			// the drift is slight.
			transform.position = Vector3.Lerp(transform.position, prepos, (speed - speed*0.999f) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.2f, (speed - speed * 0.999f) * Time.deltaTime);
		}
		if (reached0)
		{
			transform.position = Vector3.MoveTowards(transform.position, Target.position, (speed + 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.2f, (speed - 26) * Time.deltaTime);
		}

		// Requiring reached0 keeps a coin that starts at the target from paying during the spread
		// phase.
		if (transform.position == Target.transform.position && !reached && reached0)
		{
			DataSaver.instance.coins += Mathf.RoundToInt(PointsToGive);
			TopBarControl.UpdateTopBar();
			Destroy(gameObject, 1f);
			reached = true;
		}
		if (reached)
		{
			transform.localScale *= 1.07f;
			GetComponent<Image>().color = new Vector4(255, 255, 255, GetComponent<Image>().color.a - 0.05f);
		}
	}
}
