/*
 * Deactivates every assigned circle when the level is not in Circles mode; in that mode the
 * circles stay as placed.
 */
using UnityEngine;

public class CircleModeActivator : MonoBehaviour
{
    public GameObject [] circles;
    private void Start()
    {
        if(LevelManager.LevelGameMode != LevelManager.GameMode.Circles)
        {
            for (int i = 0; i < circles.Length; i++)
            {
                circles[i].SetActive(false);
            }
        }
       
    }

    private void Update()
    {
       
    }
}
