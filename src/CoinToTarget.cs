/*
 * Reward icon that bursts toward a random point within ExplosionRange, then flies to Target. On
 * arrival it credits coins, diamonds or hearts, fires the optional callbacks, plays a sound and
 * fades out. Start times the switch between the two phases, and Update does the movement and the
 * one-time payout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CoinToTarget : MonoBehaviour
{
	public Transform Target;
    public Transform Source;

    public Action addValue;
    public Action updateText;

    public float speed;
	public float explosionSpeed;
	public float ExplosionDuration = 0.5f;
	public float scaleToTargetSpeed = 0.1f;
	public float ExplosionRange;
	public float PointsToGive;
	public bool addMainValue = true;
	public bool doFinalAnim = true;
	public bool reached0;
	private bool reached;
	private Vector3 prepos;
	public RewardType rewType;
	public enum RewardType { Coin, Diamond, Heart };

	public AudioSource audioSource;

	IEnumerator Start()
	{
        // A random factor between 0.7 and 1.3 makes icons in a group arrive at different times.
        speed *= UnityEngine.Random.Range(0.7f, 1.3f);
        prepos = new Vector3(transform.position.x + UnityEngine.Random.Range(-ExplosionRange, ExplosionRange), transform.position.y + UnityEngine.Random.Range(-ExplosionRange, ExplosionRange), 0);
		yield return new WaitForSeconds(ExplosionDuration);
		reached0 = true;
		transform.SetParent(Target.parent);
	}

	void Update()
	{
		if (!reached0)
		{
			transform.position = Vector3.Lerp(transform.position, prepos, explosionSpeed * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), explosionSpeed * Time.deltaTime);
		}
		if (reached0 && !reached)
		{
			transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);
			// Lerps by a fixed fraction per frame, not scaled by deltaTime, so the shrink rate
			// depends on frame rate.
			transform.localScale = Vector3.Lerp(transform.localScale, Target.localScale * 0.2f, scaleToTargetSpeed);
			transform.localEulerAngles = Vector3.MoveTowards(transform.eulerAngles, Vector3.zero, speed * Time.deltaTime);
		}

		if (transform.position == Target.transform.position && !reached && reached0)
		{
			// With addMainValue false the balance is left alone, but addValue and updateText still
			// run, in that order.
			if(addMainValue)
            {
				switch(rewType)
                {
					case RewardType.Coin:
						DataSaver.instance.coins += Mathf.RoundToInt(PointsToGive);
					break;
					case RewardType.Heart:
						DataSaver.instance.hearts += Mathf.RoundToInt(PointsToGive);
						// Heart rewards also refresh the energy state held by DataSaver.
						DataSaver.instance.energy.UpdateEnergyFromManager();
						break;
						case RewardType.Diamond:
						DataSaver.instance.diamonds += Mathf.RoundToInt(PointsToGive);
					break;
				}
				TopBarControl.UpdateTopBar();
			}
			if (addValue != null)
            {
				addValue();
			}
			if (updateText != null)
			{
				updateText();
			}
			Destroy(gameObject, 1f);
			reached = true;
			if (audioSource != null)
				audioSource.Play();
		}
		if (reached)
		{
			if(doFinalAnim) 
			transform.localScale *= 1.05f;
			// Alpha drops by 0.05 per frame, so a fully opaque icon becomes transparent after 20
			// frames.
			GetComponent<Image>().color = new Vector4(1, 1, 1, GetComponent<Image>().color.a - 0.05f);
		}
	}
}
