/*
 * Scores a box the first time it hits an object tagged "ground": it plays its animation, adds 25
 * to the level goal total, counts toward mission 8, refreshes the level bar and destroys the box a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxScript : MonoBehaviour
{
    public bool GroundObject;

    IEnumerator OnCollisionEnter(Collision collision)
    {

        
        if (collision.gameObject.tag == "ground" && GroundObject == false)
        {
            gameObject.GetComponent<Animation>().Play();
            LevelManager.totalGoals = LevelManager.totalGoals + 25;
            if(DataSaver.instance.currMission == 8)
            {
                DataSaver.instance.currMissionCounter++;
            }
            // Set before the one-second wait, so further ground contacts during that wait do not
            // score again.
            GroundObject = true;
            LevelManager levelManager = GameObject.Find("GameManagerCanvas").GetComponent<LevelManager>();
            if (levelManager != null)
            {
                levelManager.UpdateBar();
            }
            yield return new WaitForSeconds(1);
            Destroy(gameObject);
        }

    }


}
