/*
 * Sets this Text to a diamond price from DataSaver: on stage 0 it is twice the completed levels
 * once more than five are done, else 10; any other stage shows 216.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondPrice : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (DataSaver.instance.currentStage == 0)
        {
            if (DataSaver.instance.completedLevels > 5)
            {
                GetComponent<Text>().text = (DataSaver.instance.completedLevels * 2).ToString();
            }
            else
            {
                GetComponent<Text>().text = "10";
            }
        }
        else
        {
            GetComponent<Text>().text = "216";


        }
    }
}
