/*
 * After a one-second delay, shows this Image and then animates the parent's second child when the
 * player has finished more than five levels and holds enough coins for their level bracket;
 * StopAnim halts that animation and resets the child's scale, rotation and position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Exclamation1 : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        if (DataSaver.instance.completedLevels > 5)
        {
            // Thresholds rise with progress, from 1000 coins below 12 levels up to 5000 below 108;
            // e.g. 1600 coins at 20 levels passes the 1500 check.
            if ((DataSaver.instance.coins >= 1000 && DataSaver.instance.completedLevels < 12) || (DataSaver.instance.coins >= 1500 && DataSaver.instance.completedLevels < 30) || (DataSaver.instance.coins >= 2000 && DataSaver.instance.completedLevels < 50) || (DataSaver.instance.coins >= 3000 && DataSaver.instance.completedLevels < 70) || (DataSaver.instance.coins >= 4000 && DataSaver.instance.completedLevels < 90) || (DataSaver.instance.coins >= 5000 && DataSaver.instance.completedLevels < 108))
            {
                    GetComponent<Image>().enabled = true;
                yield return new WaitForSeconds(1);
                transform.parent.GetChild(1).GetComponent<Animation>().Play();
            }

        }
    }
    public void StopAnim()
    {
        transform.parent.GetChild(1).GetComponent<Animation>().Stop();
        transform.parent.GetChild(1).localScale = Vector3.one;
        transform.parent.GetChild(1).localEulerAngles = Vector3.zero;
        transform.parent.GetChild(1).localPosition = Vector3.zero;
    }
   
}
