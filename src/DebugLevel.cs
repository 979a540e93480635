using UnityEngine;
using static LevelSystem;

public class DebugLevel : MonoBehaviour
{
    public Level debugLevelData;
    public bool _isDebug;

    /// <summary>
    /// Copies the Level asset into the LevelData on this object and returns that same component.
    /// </summary>
    public LevelData GetDebugLevelData()
    {
        LevelData LevelData = transform.GetComponent<LevelData>();
        if (debugLevelData.gameLimit == GameLimit.timer)
        {
            LevelData.IsTimer = true;
        }
        else
            LevelData.IsTimer = false;

        if (debugLevelData.scoreType == ScoreType.Points)
        {
            LevelData.IsPoints = true;
        }
        else
            LevelData.IsPoints = false;


        // Under any limit other than maxShots, the shot cap is tripled, so maxShots = 10 becomes
        // 30.
        if (debugLevelData.gameLimit == GameLimit.maxShots)
        {
            LevelData.MaxShots = debugLevelData.maxShots;
        }
        else
            LevelData.MaxShots = debugLevelData.maxShots * 3;

        LevelData.GoldRew = debugLevelData.goldReward;
        LevelData.SilverRew = debugLevelData.silverReward;
        LevelData.BronzeRew = debugLevelData.bronzeReward;
        // The star requirements map by rank: star3Req goes to Gold, star2Req to Silver and
        // star1Req to Bronze.
        LevelData.GoldReq = debugLevelData.star3Req;
        LevelData.SilverReq = debugLevelData.star2Req;
        LevelData.BronzeReq = debugLevelData.star1Req;
        LevelData.Cost = debugLevelData.cost;
        // The mode is stored as its enum integer, so reordering GameMode changes the stored
        // values.
        LevelData.SelectedGameMode = (int)debugLevelData.selectedGameMode;
        LevelData.GKLevel = debugLevelData.GKLevel;
        LevelData.isWallKick = debugLevelData.wall;
        LevelData.checkpointnumber = debugLevelData.checkPointNumber;

        if (debugLevelData.selectedGameMode == GameMode.dianaMobile)
            LevelData.DianaMobile = true;
        else
            LevelData.DianaMobile = false;

        // Tournament is true only for GameMode.tournament.
        switch (debugLevelData.selectedGameMode)
        {
            case GameMode.tournament:
                LevelData.Tournament = true;
                break;
            default:
                LevelData.Tournament = false;
                break;
        }


        return LevelData;
    }
}
