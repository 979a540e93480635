/*
 * Animates a collected diamond: it first drifts toward a random nearby point, then flies to
 * Target, credits PointsToGive diamonds to DataSaver on arrival, and grows and fades before its
 * object is destroyed a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiamondMove : MonoBehaviour
{

	public Transform Target;
	public float speed;
	public float PointsToGive;
	public bool reached0;
	bool reached;
	Vector3 prepos;
	public AudioSource audioSource;

	IEnumerator Start()
	{
		// Integer Random.Range excludes its upper bound, so speed gains 1 or 2, and the offsets
		// below fall in -2..1 on x and -5..4 on y.
		speed += UnityEngine.Random.Range(1, 3);
		prepos = new Vector3(transform.position.x + UnityEngine.Random.Range(-2, 2), transform.position.y + UnityEngine.Random.Range(-5, 5), 0);
		yield return new WaitForSeconds(0.5f);
		reached0 = true;
	}

	void Update()
	{
		if (!reached0)
		{
			transform.position = Vector3.Lerp(transform.position, prepos, (speed - 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.8f, (speed - 14) * Time.deltaTime);
		}
		if (reached0)
		{
			transform.position = Vector3.MoveTowards(transform.position, Target.position, (speed + 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.5f, (speed - 26) * Time.deltaTime);
		}
		// The reached flag lets this block run only once, so the diamonds are credited a single
		// time.
		if (transform.position == Target.transform.position && !reached && reached0)
		{
			DataSaver.instance.diamonds += PointsToGive;

			TopBarControl.UpdateTopBar();
			Destroy(gameObject,1);
			audioSource.Play();
			reached = true;
		}
		if (reached)
		{
			transform.localScale *= 1.07f;
			GetComponent<Image>().color = new Color(255,255,255,GetComponent<Image>().color.a - 0.05f);
		}


	}
}
