/*
 * Holds the goalkeeper's level, which LevelManager sets from the chosen level's data.
 */
using UnityEngine;

public class GoalKeeperLevel : MonoBehaviour
{
    public int _level;

    public void setLevel(int level)
    {
        _level = level;
    }
}
