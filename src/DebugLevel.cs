/*
 * Fills the LevelData component on this object from a debug Level record. It turns the record's
 * enum settings into flags, copies rewards, requirements and other fields across, and returns that
 * same component.
 */
using UnityEngine;
using static LevelSystem;

public class DebugLevel : MonoBehaviour
{
    public Level debugLevelData;
    public bool _isDebug;

    public LevelData GetDebugLevelData()
    {
        LevelData levelData = transform.GetComponent<LevelData>();
        if (debugLevelData.gameLimit == GameLimit.timer)
        {
            levelData.IsTimer = true;
        }
        else
            levelData.IsTimer = false;

        if (debugLevelData.scoreType == ScoreType.Points)
        {
            levelData.IsPoints = true;
        }
        else
            levelData.IsPoints = false;


        // The shot count is used as is for shot-limited levels and tripled otherwise; for example,
        // a maxShots of 5 on a timer level gives 15.
        if (debugLevelData.gameLimit == GameLimit.maxShots)
        {
            levelData.MaxShots = debugLevelData.maxShots;
        }
        else
            levelData.MaxShots = debugLevelData.maxShots * 3;

        levelData.GoldRew = debugLevelData.goldReward;
        levelData.SilverRew = debugLevelData.silverReward;
        levelData.BronzeRew = debugLevelData.bronzeReward;
        levelData.GoldReq = debugLevelData.star3Req;
        levelData.SilverReq = debugLevelData.star2Req;
        levelData.BronzeReq = debugLevelData.star1Req;
        levelData.Cost = debugLevelData.cost;
        // Stored as the enum's integer value.
        levelData.SelectedGameMode = (int)debugLevelData.selectedGameMode;
        levelData.GKLevel = debugLevelData.GKLevel;
        levelData.isWallKick = debugLevelData.wall;
        levelData.checkpointnumber = debugLevelData.checkPointNumber;

        // DianaMobile and Tournament are each true only for their own mode, so at most one of them
        // is set.
        if (debugLevelData.selectedGameMode == GameMode.dianaMobile)
            levelData.DianaMobile = true;
        else
            levelData.DianaMobile = false;

        switch (debugLevelData.selectedGameMode)
        {
            case GameMode.tournament:
                levelData.Tournament = true;
                break;
            default:
                levelData.Tournament = false;
                break;
        }


        // The returned object is the component itself, so callers and the component see the same
        // values.
        return levelData;
    }
}
