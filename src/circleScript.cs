/*
 * Manages a scoring ring. While LevelManager.shouldreset is set, it repositions the ring in front
 * of the camera, and each trigger hit plays an animation, raises the static multiplicator shared
 * by all rings and swaps the multiplier sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class circleScript : MonoBehaviour
{
    public Vector3[] Positions;
    public static int multiplicator;
    public SpriteRenderer Multiplicator;
    public Sprite [] Spritess;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so a new ResetPos starts on each frame that the flag stays set.
        if(LevelManager.shouldreset)
        {
            Debug.Log("shouldreset");
            StartCoroutine(ResetPos());
        }
        
    }

    IEnumerator ResetPos()
    {
        Debug.Log("ResetPos");
        // Parenting to the camera makes the random preset an offset from the camera; unparenting
        // one frame later leaves the ring at that world spot.
        gameObject.transform.SetParent(Camera.main.transform);
        gameObject.transform.localPosition = Positions[Random.Range(0, Positions.Length)];
        gameObject.transform.LookAt(GameObject.Find("PlayerBeach").transform);
        yield return new WaitForEndOfFrame();
        gameObject.transform.SetParent(null);
        gameObject.transform.GetChild(0).localScale = Vector3.one;
        gameObject.transform.GetChild(1).localScale = Vector3.one;
        gameObject.GetComponent<Animation>().Play("CircleAnim3");
        multiplicator = 0;
    }

    void OnTriggerEnter (Collider coll)
    {
        gameObject.GetComponent<Animation>().Play("CircleAnim2");
        multiplicator++;
        if(DataSaver.instance.currMission == 9)
        {
            DataSaver.instance.currMissionCounter++;
        }
        // Only counts 1 to 3 change the sprite; higher counts keep the third sprite.
        if(multiplicator == 1)
        {
            Multiplicator.sprite = Spritess[0];
        }else if(multiplicator == 2)
        {
            Multiplicator.sprite = Spritess[1];
        }
        else if(multiplicator == 3)
        {
            Multiplicator.sprite = Spritess[2];
        }
    }
}
