/*
 * Drives a normal level from the chosen level's data to the after-game window. Awake copies that
 * data into static fields that other scripts read. GoalDetermine's events finish each shot, which
 * scores it, counts it off and, a second later, places the ball again or ends the game. EndGame
 * opens the continue window; once gameDone is cleared, Update resumes play, while FinishLevel
 * saves the stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a normal level: reads the chosen level, counts the shots, resets each one, and at the end
/// opens the continue offer, then the after-game screen.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Cast from the level data's SelectedGameMode number, so the order of the members decides
    /// which number means which mode.
    /// </summary>
    public enum GameMode { Normal, GoalSpot, Palo, Circles, Diana, BoxTakeDown, Challenge, Tournament, DianaMobile }

    public static int LevelInt;
    public static GameMode LevelGameMode;
    public static int totalGoals;
    public static bool gameDone;
    /// <summary>
    /// Shots left, or seconds left on a timer level.
    /// </summary>
    public static int currShoots;
    public static bool Timer;
    public static bool shouldreset;

    public int cost;
    public int trophyInt;
    public int Req1, Req2, Req3;
    public int Rew1, Rew2, Rew3;
    public bool DianaMobil;

    public DebugLevel debugLevel;
    public GoalKeeperLevel goalKeeper;
    public GoalSpotMode goalSpot;
    public DianaScript diana;
    public GameObject continueWindow;
    public AfterGameScript afterGame;
    public LevelLoader loader;
    public Image bar;
    public Text pointsText;
    public Text shootsText;

    /// <summary>
    /// Goals in a row within this level; a miss sets it back to 0, and a new high becomes the saved
    /// best streak.
    /// </summary>
    int goalStreak;
    int targetPoints;
    float secondClock;
    bool waitingContinue;

    /// <summary>
    /// Read in Awake: the mode props check LevelGameMode in their Start.
    /// </summary>
    void Awake()
    {
        // Precondition: either an object named LevelData exists or the debug level has _isDebug
        // set, since data is read below without a null check.
        GameObject holder = GameObject.Find("LevelData");
        LevelData data = null;
        if (holder != null)
            data = holder.GetComponent<LevelData>();
        else if (debugLevel._isDebug)
            data = debugLevel.GetDebugLevelData();

        LevelInt = data.LevelInt;
        LevelGameMode = (GameMode)data.SelectedGameMode;
        DianaMobil = data.DianaMobile;
        // A moving-target level is played as Diana, so ring scoring and the Diana reset in
        // ResetShot apply to it too.
        if (DianaMobil)
            LevelGameMode = GameMode.Diana;
        Timer = data.IsTimer;
        currShoots = data.MaxShots;
        cost = data.Cost;
        Req1 = data.BronzeReq;
        Req2 = data.SilverReq;
        Req3 = data.GoldReq;
        Rew1 = data.BronzeRew;
        Rew2 = data.SilverRew;
        Rew3 = data.GoldRew;
        goalKeeper.setLevel(data.GKLevel);
        totalGoals = 0;
        gameDone = false;
    }

    void Start()
    {
        UpdateBar();
        PlaceBall();
    }

    void OnEnable()
    {
        GoalDetermine.EventFinishShoot += ShootFinished;
        GoalDetermine.EventDianaImpact += DianaImpact;
    }

    void OnDisable()
    {
        GoalDetermine.EventFinishShoot -= ShootFinished;
        GoalDetermine.EventDianaImpact -= DianaImpact;
    }

    void Update()
    {
        // ContinueTimer's Yes clears gameDone after adding shots or seconds.
        if (waitingContinue && !gameDone)
        {
            waitingContinue = false;
            ResetShot();
            UpdateBar();
        }
        // Each whole second takes one from currShoots and the remainder carries over: with frames
        // of 0.4 s the clock reads 0.4, 0.8, then 1.2, which removes one second and keeps 0.2.
        if (Timer && !gameDone)
        {
            secondClock += Time.deltaTime;
            if (secondClock >= 1)
            {
                secondClock -= 1;
                currShoots--;
                UpdateBar();
                if (currShoots <= 0)
                    EndGame();
            }
        }
    }

    /// <summary>
    /// GoalDetermine raises this before EventFinishShoot, so ShootFinished sees the points of the
    /// same shot; a shot outside every ring stores 0.
    /// </summary>
    void DianaImpact(bool hasImpact, int points)
    {
        targetPoints = points;
    }

    /// <summary>
    /// A goal adds a point; on a Diana level the points of the ring it hit, on a Circles level the
    /// rings it went through. On a Palo level only a shot that hit a post scores, goal or not.
    /// </summary>
    void ShootFinished(bool isGoal, Area area)
    {
        Debug.Log(isGoal ? "Goal: " + area : "Missed");
        DataSaver.instance.totalShoots++;
        if (LevelGameMode == GameMode.Palo && Shoot.share.postHit)
            totalGoals++;
        if (isGoal)
        {
            totalGoals += GoalPoints();
            goalStreak++;
            DataSaver.instance.totalGoals++;
            if (area == Area.CornerLeft || area == Area.CornerRight)
                DataSaver.instance.topCornerGoals++;
            if (goalStreak > DataSaver.instance.bestGoalStreak)
                DataSaver.instance.bestGoalStreak = goalStreak;
            if (DataSaver.instance.currMission <= 7)
                DataSaver.instance.currMissionCounter++;
        }
        else
        {
            goalStreak = 0;
        }
        targetPoints = 0;
        if (!Timer)
            currShoots--;
        UpdateBar();
        StartCoroutine(NextShoot());
    }

    int GoalPoints()
    {
        if (LevelGameMode == GameMode.Diana)
            return targetPoints;
        if (LevelGameMode == GameMode.Circles)
            return circleScript.multiplicator;
        if (LevelGameMode == GameMode.Palo)
            return 0;
        return 1;
    }

    IEnumerator NextShoot()
    {
        yield return new WaitForSeconds(1f);
        // If the timer ended the game during this second, that end stands and no ball is placed.
        if (gameDone)
            yield break;
        if (currShoots <= 0)
            EndGame();
        else
            ResetShot();
    }

    /// <summary>
    /// Puts the ball at a random spot inside Shoot's distance ranges with the player behind it,
    /// resets the camera, then allows the next swipe.
    /// </summary>
    void PlaceBall()
    {
        Shoot.share.reset(Random.Range(Shoot.share._distanceMinX, Shoot.share._distanceMaxX), Random.Range(Shoot.share._distanceMinZ, Shoot.share._distanceMaxZ));
        Shoot.share.SetPlayerPos();
        CameraManager.share.reset();
        StartCoroutine(ResetFlag());
        Shoot.share.enableTouch();
    }

    void ResetShot()
    {
        PlaceBall();
        if (LevelGameMode == GameMode.GoalSpot)
            goalSpot.ResetWall();
        if (LevelGameMode == GameMode.Diana)
            diana.ResetPosOrAnim();
    }

    /// <summary>
    /// shouldreset holds for one frame's Updates.
    /// </summary>
    IEnumerator ResetFlag()
    {
        shouldreset = true;
        yield return null;
        shouldreset = false;
    }

    void EndGame()
    {
        gameDone = true;
        Shoot.share.disableTouch();
        trophyInt = GetTrophy();
        waitingContinue = true;
        continueWindow.SetActive(true);
    }

    /// <summary>
    /// The highest requirement reached wins, checked from gold down: with Req1 3, Req2 6 and Req3
    /// 10, eight goals give 2 and two goals give 0.
    /// </summary>
    int GetTrophy()
    {
        if (totalGoals >= Req3)
            return 3;
        if (totalGoals >= Req2)
            return 2;
        if (totalGoals >= Req1)
            return 1;
        return 0;
    }

    /// <summary>
    /// ContinueTimer's No button.
    /// </summary>
    public void FinishLevel()
    {
        continueWindow.SetActive(false);
        trophyInt = GetTrophy();
        // SaveStars reads trophyInt, so it is computed first; SaveData then stores what SaveStars
        // changed.
        SaveStars();
        DataSaver.instance.SaveData();
        afterGame.gameObject.SetActive(true);
        afterGame.OpenWindow();
    }

    /// <summary>
    /// A passed level keeps its best stars in its stage's list; the chest gets the stars gained.
    /// </summary>
    void SaveStars()
    {
        if (trophyInt == 0)
            return;
        List<List<int>> stages = DataSaver.instance.passedLevelsStars;
        // LevelInt numbers levels across all stages from 1; subtracting the saved counts of
        // earlier stages gives the index in the current one, e.g. stages holding 10 and 4 entries,
        // currentStage 1, level 13: 12 − 10 = 2.
        int index = LevelInt - 1;
        for (int i = 0; i < DataSaver.instance.currentStage; i++)
            index -= stages[i].Count;
        List<int> stars = stages[DataSaver.instance.currentStage];
        // A replayed level keeps its better trophy; any other index appends the trophy at the end
        // of the stage's list.
        if (index < stars.Count)
            stars[index] = Mathf.Max(stars[index], trophyInt);
        else
            stars.Add(trophyInt);
        if (LevelInt > DataSaver.instance.completedLevels)
            DataSaver.instance.completedLevels = LevelInt;

        int all = 0;
        foreach (List<int> stage in stages)
            foreach (int s in stage)
                all += s;
        // previousStars is taken only while currentStars is 0, so it holds the total from before
        // the first gain since then.
        if (ChestRewardController.currentStars == 0)
            ChestRewardController.previousStars = DataSaver.instance.allStars;
        ChestRewardController.currentStars = all;
        DataSaver.instance.allStars = all;
    }

    public void LoadHome()
    {
        loader.LoadMyLevel("Home");
    }

    public void ReloadLevel(bool noTransition)
    {
        loader.LoadMyLevel("Level1", noTransition);
    }

    public void UpdateBar()
    {
        // Fill is the share of the gold requirement reached: 5 goals with Req3 10 fill half the
        // bar.
        bar.fillAmount = (float)totalGoals / Req3;
        pointsText.text = totalGoals.ToString();
        shootsText.text = currShoots.ToString();
    }
}
