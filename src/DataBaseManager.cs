/*
 * Keeps one persistent player save in step with a server by posting WWW forms to PHP scripts, one
 * script for each kind of data. Each request method fills a form, usually keyed by the user id
 * from FacebookManager, and records the kind of request in currentRequest. It then starts
 * WaitForDBAnswer, which hands the reply to SendSuccessOperation or SendFailOperation. Those two
 * switch on currentRequest and often start the next request, so one call can drive a whole chain:
 * read, create, or full update. They share currentSavedWorld to step through worlds one request at
 * a time, and every outcome is reported through onDBEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataBaseManager : MonoBehaviour {

    public delegate void DBEventListener(TypeOfRequest request, bool success);
    /// <summary>
    /// Raised with the kind of request that answered and whether it succeeded; chained requests
    /// raise it once per step.
    /// </summary>
    public static event DBEventListener onDBEvent;

    public delegate void FullForwardUpdateEvent();
    /// <summary>
    /// Raised once when a chain started by UpdateUserData(true) reaches the max-progress step.
    /// </summary>
    public static event FullForwardUpdateEvent onFullForwardUpdate;

    public delegate void TimeOutEvent();
    /// <summary>
    /// Raised by Update when a pending request runs past _timeLimit seconds.
    /// </summary>
    public static event TimeOutEvent onTimeOut;

    [Header("Data Base Info")]
    [Tooltip("Web page where the PHPs are hosted in")]
    public string server_url = "localhost/pennyfootball/";
    [SerializeField]
    [Tooltip("Folder where the PHPs are located, if different than main folder.")]
    string folder = "sgworldcup/";
    /// <summary>
    /// The single live instance; set in Awake and read through Instance.
    /// </summary>
    static DataBaseManager instance;

    Animator loadingAnim;
    /// <summary>
    /// Set true when the TEST request succeeds and false when it fails.
    /// </summary>
    bool _dbaccess;
    bool _newUser;
    bool _fullForwardUpdate;
    /// <summary>
    /// Index of the world the last level request used; -1 means no world yet, and each level call
    /// moves it up by one before use.
    /// </summary>
    int currentSavedWorld;

    /// <summary>
    /// Time.time at which the latest WaitForDBAnswer started; Update measures the timeout from
    /// here.
    /// </summary>
    float _lastRequestTime;
    float _timeLimit;
    /// <summary>
    /// Once set, the coroutine ignores any reply that arrives later.
    /// </summary>
    bool _timeOut;
    /// <summary>
    /// Only the reply to this request is handled, so replies to older requests are dropped.
    /// </summary>
    WWW _lastRequest;
    /// <summary>
    /// Set by any failure path during a success handler so the closing success event is not raised
    /// as well.
    /// </summary>
    bool _answerFailed;
    bool _pendingOp;

    /// <summary>
    /// Tells which request is in flight; both answer handlers switch on it to pick the next step.
    /// </summary>
    public enum TypeOfRequest
    {
        //get
        GET_ID,
        SET_ID,
        GET_USERDATA,
        GET_EQUIPMENT,
        GET_LEVELS,
        GET_MISSION,
        GET_SKILL,
        GET_STATS,
        GET_MAXPROGRESS,
        //set
        SET_USERDATA,
        SET_EQUIPMENT,
        SET_LEVELS,
        SET_MISSION,
        SET_SKILL,
        SET_STATS,
        SET_MAXPROGRESS,

        UPDATE_USERDATA,
        UPDATE_EQUIPMENT,
        UPDATE_LEVELS,
        UPDATE_MISSION,
        UPDATE_SKILL,
        UPDATE_STATS,
        UPDATE_MAXPROGRESS,

        GET_CHALLENGE,
        SET_CHALLENGE,
        UPDATE_CHALLENGE,

        TEST,
        NONE

    }

    /// <summary>
    /// Overwritten by every request method, including the ones chained from inside a handler.
    /// </summary>
    TypeOfRequest currentRequest;
    /// <summary>
    /// Set to NONE in Awake; the TEST success branch calls GetUser only when it holds something
    /// else.
    /// </summary>
    TypeOfRequest pendingRequest;

    public static DataBaseManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Only the first instance sets itself up and survives scene loads; any later copy destroys
        // its own GameObject, so state lives on one object.
        if (instance == null)
        {
            // Timeout in seconds, checked in Update.
            _timeLimit = 10;
            _pendingOp = false;
            _fullForwardUpdate = false;
            // -1 so the first level request goes to world 0.
            currentSavedWorld = -1;

            DontDestroyOnLoad(gameObject);

            pendingRequest = TypeOfRequest.NONE;
            instance = this;
            _dbaccess = false;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    void Update()
    {
        if(_pendingOp)
        {
            // Example: a request starts at Time.time 3.0; at 13.0 or later the timeout fires while
            // _pendingOp is still set.
            if(Time.time - _lastRequestTime >= _timeLimit)
            {
                _timeOut = true;
                _pendingOp = false;
                // _timeOut is set first, so even if the coroutine still gets a reply it will skip
                // it.
                StopCoroutine("WaitForDBAnswer");
                if (onTimeOut != null)
                    onTimeOut.Invoke();
            }
        }
    }

    #region ConnectToDB
    //CREATE user
    public void CreateUser()
    {
        // Asks the server to create an id for this account; the SET_ID success branch stores the
        // id and starts the create chain.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("fb_id", FacebookManager.Instance.GetFBId());
        WWW www = new WWW(server_url + folder + "InsertUserID.php", wwwform);
        currentRequest = TypeOfRequest.SET_ID;
        StartCoroutine(WaitForDBAnswer(www));
    }

    //GET user
    public void GetUser()
    {
        // Looks up the stored id for this account; success starts the read chain, and failure may
        // fall back to CreateUser.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("fb_id", FacebookManager.Instance.GetFBId());
        WWW www = new WWW(server_url + folder + "GetUserID.php", wwwform);
        currentRequest = TypeOfRequest.GET_ID;
		// Needs a GameObject named Canvas with a HomeStartActionController in the scene;
		// GameObject.Find returns null when none exists.
		GameObject.Find ("Canvas").GetComponent<HomeStartActionController> ().StartCountLogging ();
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// First step of the create chain after the id is set; the numeric fields are cast to int
    /// before they are sent.
    /// </summary>
    void CreateUserData()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("coins", (int)DataSaver.instance.coins);
        wwwform.AddField("diamonds", (int)DataSaver.instance.diamonds);
        wwwform.AddField("hearts", (int)DataSaver.instance.hearts);
        wwwform.AddField("MaxHearts", (int)DataSaver.instance.maxHearts);
        wwwform.AddField("SuperShots", (int)DataSaver.instance.superShots);
        // The flag is sent as 1 or 0.
        if (DataSaver.instance.adsOff)
            wwwform.AddField("AdsOff", 1);
        else
            wwwform.AddField("AdsOff", 0);
        WWW www = new WWW(server_url + folder + "InsertUserData.php", wwwform);
        currentRequest = TypeOfRequest.SET_USERDATA;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Sends the equipment as a string built by DataSaver; the SET_EQUIPMENT success branch resets
    /// the world index and starts level creation.
    /// </summary>
    void CreateUserEquipment()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("data", DataSaver.instance.GetEquipmentData());
        WWW www = new WWW(server_url + folder + "InsertUserEquipment.php", wwwform);
        currentRequest = TypeOfRequest.SET_EQUIPMENT;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Sends one world per call; the SET_LEVELS success branch calls it again until the last world
    /// is sent.
    /// </summary>
    void CreateUserProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        // Example: right after the SET_EQUIPMENT reset this gives world 0, and the next calls give
        // 1, 2 and so on.
        if(currentSavedWorld == -1)
            currentSavedWorld = 0;
        else
            currentSavedWorld++;
        wwwform.AddField("world", currentSavedWorld);
        string data = DataSaver.instance.GetLevelProgressData(currentSavedWorld);
        wwwform.AddField("progress", data);
        WWW www = new WWW(server_url + folder + "InsertUserLevelProgress.php", wwwform);
        currentRequest = TypeOfRequest.SET_LEVELS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Sends the current mission and its counter; success moves on to CreateUserSkill.
    /// </summary>
    void CreateUserMission()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("currentMission", DataSaver.instance.currMission);
        wwwform.AddField("currentCounter", DataSaver.instance.currMissionCounter);
        WWW www = new WWW(server_url + folder + "InsertUserMissions.php", wwwform);
        currentRequest = TypeOfRequest.SET_MISSION;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Sends the skill level; success moves on to CreateUserStats.
    /// </summary>
    void CreateUserSkill()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("skillLevel", DataSaver.instance.skillLevel);
        WWW www = new WWW(server_url + folder + "InsertUserSkill.php", wwwform);
        currentRequest = TypeOfRequest.SET_SKILL;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Sends the running play statistics; success moves on to CreateUserMaxProgress, the last step
    /// of the create chain.
    /// </summary>
    void CreateUserStats()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());

        wwwform.AddField("totalShoots", DataSaver.instance.totalShoots);
        wwwform.AddField("totalGoals", DataSaver.instance.totalGoals);
        wwwform.AddField("topCornerGoals", DataSaver.instance.topCornerGoals);
        wwwform.AddField("poleHits", DataSaver.instance.poleHits);
        wwwform.AddField("bestGoalStreak", DataSaver.instance.bestGoalStreak);
        wwwform.AddField("maxDistGoal", DataSaver.instance.maxDistGoal);
        wwwform.AddField("superShotsDone", DataSaver.instance.superShotsDone);
        WWW www = new WWW(server_url + folder + "InsertUserStats.php", wwwform);
        currentRequest = TypeOfRequest.SET_STATS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Last create step; its success only logs, and the closing success event reports
    /// SET_MAXPROGRESS.
    /// </summary>
    void CreateUserMaxProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("maxWorld", DataSaver.instance.GetMaxWorld());
        wwwform.AddField("maxLevel", DataSaver.instance.GetMaxLevel());
        WWW www = new WWW(server_url + folder + "InsertMaxProgress.php", wwwform);
        currentRequest = TypeOfRequest.SET_MAXPROGRESS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    //read user data
    public void GetUserData()
    {
        // Start of the read chain after GET_ID; success hands the JSON to DataSaver and moves on
        // to equipment.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetUserData.php", wwwform);
        currentRequest = TypeOfRequest.GET_USERDATA;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Success stores the equipment string and starts the level walk.
    /// </summary>
    public void GetUserEquipment()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetUserEquipment.php", wwwform);
        currentRequest = TypeOfRequest.GET_EQUIPMENT;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Called again from the GET_LEVELS success branch, one world per call, until the server
    /// answers "null" or FAIL for a world; the fail branch then decides whether to carry on to
    /// missions.
    /// </summary>
    public void GetUserLevels()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        // GET_ID success sets the index to -1 first, so the walk starts at world 0.
        if (currentSavedWorld == -1)
            currentSavedWorld = 0;
        else
            currentSavedWorld++;
        wwwform.AddField("world", currentSavedWorld);
        WWW www = new WWW(server_url + folder + "GetUserLevelProgress.php", wwwform);
        currentRequest = TypeOfRequest.GET_LEVELS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Last step of the read chain; nothing is chained after it.
    /// </summary>
    public void GetMaxProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetMaxProgress.php", wwwform);
        currentRequest = TypeOfRequest.GET_MAXPROGRESS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Reached from the fail branch of GET_LEVELS once at least one world has loaded; success moves
    /// on to skill.
    /// </summary>
    public void GetUserMission()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetUserMissions.php", wwwform);
        currentRequest = TypeOfRequest.GET_MISSION;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// The reply must parse as an int or the chain stops with a failed GET_SKILL event.
    /// </summary>
    public void GetUserSkill()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetUserSkill.php", wwwform);
        currentRequest = TypeOfRequest.GET_SKILL;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Success stores the stats and moves on to GetMaxProgress.
    /// </summary>
    public void GetUserStats()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetUserStats.php", wwwform);
        currentRequest = TypeOfRequest.GET_STATS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    //update user data
    public void UpdateUserData(bool fullUpdate = false)
    {
        // A false argument never clears a full update already running; only the UPDATE_MAXPROGRESS
        // success branch clears the flag.
        if (!_fullForwardUpdate)
            _fullForwardUpdate = fullUpdate;

        // With the flag set, success goes on to equipment, then every world, missions, skill,
        // stats and max progress.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("coins", (int)DataSaver.instance.coins);
        wwwform.AddField("diamonds", (int)DataSaver.instance.diamonds);
        wwwform.AddField("hearts", (int)DataSaver.instance.hearts);
        wwwform.AddField("MaxHearts", (int)DataSaver.instance.maxHearts);
        wwwform.AddField("SuperShots", (int)DataSaver.instance.superShots);
        if (DataSaver.instance.adsOff)
            wwwform.AddField("AdsOff", 1);
        else
            wwwform.AddField("AdsOff", 0);
        WWW www = new WWW(server_url + folder + "UpdateUserData.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_USERDATA;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Reached at the end of the world walk during a full update; success goes on to skill only
    /// while the flag is set.
    /// </summary>
    public void UpdateUserMissions()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        Debug.Log(DataSaver.instance.currMission + "," + DataSaver.instance.currMissionCounter);
        wwwform.AddField("currentMission", DataSaver.instance.currMission);
        wwwform.AddField("currentCounter", DataSaver.instance.currMissionCounter);
        WWW www = new WWW(server_url + folder + "UpdateUserMissions.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_MISSION;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Does not reset the world index itself; the UPDATE_EQUIPMENT branch sets it to -1 before the
    /// first call, and each UPDATE_LEVELS success calls this again.
    /// </summary>
    public void UpdateUserLevels()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        if (currentSavedWorld == -1)
            currentSavedWorld = 0;
        else
            currentSavedWorld++;
        // Worlds 0 through GetMaxWorld are sent. Example: if the max world is 1, worlds 0 and 1
        // are sent, and the third call sees 2 > 1 and stops the walk.
        if (currentSavedWorld <= DataSaver.instance.GetMaxWorld())
        {
            wwwform.AddField("world", currentSavedWorld);
            string data = DataSaver.instance.GetLevelProgressData(currentSavedWorld);
            wwwform.AddField("progress", data);
            WWW www = new WWW(server_url + folder + "UpdateUserLevelProgress.php", wwwform);
            currentRequest = TypeOfRequest.UPDATE_LEVELS;
            StartCoroutine(WaitForDBAnswer(www));
        }
        else if (_fullForwardUpdate)
        {
            UpdateUserMissions();
        }

    }

    /// <summary>
    /// During a full update, success resets the world index and starts the level walk.
    /// </summary>
    public void UpdateUserEquipment()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("data", DataSaver.instance.GetEquipmentData());
        WWW www = new WWW(server_url + folder + "UpdateUserEquipment.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_EQUIPMENT;
        StartCoroutine(WaitForDBAnswer(www));

    }

    /// <summary>
    /// During a full update, success moves on to UpdateUserStats.
    /// </summary>
    public void UpdateUserSkill()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("skillLevel", DataSaver.instance.skillLevel);
        WWW www = new WWW(server_url + folder + "UpdateUserSkill.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_SKILL;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// During a full update, success moves on to UpdateMaxProgress.
    /// </summary>
    public void UpdateUserStats()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("totalShoots", DataSaver.instance.totalShoots);
        wwwform.AddField("totalGoals", DataSaver.instance.totalGoals);
        wwwform.AddField("topCornerGoals", DataSaver.instance.topCornerGoals);
        wwwform.AddField("poleHits", DataSaver.instance.poleHits);
        wwwform.AddField("bestGoalStreak", DataSaver.instance.bestGoalStreak);
        wwwform.AddField("maxDistGoal", DataSaver.instance.maxDistGoal);
        wwwform.AddField("superShotsDone", DataSaver.instance.superShotsDone);
        WWW www = new WWW(server_url + folder + "UpdateUserStats.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_STATS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Final step of a full update; its success clears the flag and raises onFullForwardUpdate.
    /// </summary>
    public void UpdateMaxProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("maxWorld", DataSaver.instance.GetMaxWorld());
        wwwform.AddField("maxLevel", DataSaver.instance.GetMaxLevel());
        WWW www = new WWW(server_url + folder + "UpdateMaxProgress.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_MAXPROGRESS;
        StartCoroutine(WaitForDBAnswer(www));
    }

    public void TestConnection()
    {
        WWWForm wwwform = new WWWForm();
        // Uses server_url alone, without folder, and posts no fields.
        WWW www = new WWW(server_url + "TestConnection.php", wwwform);
        currentRequest = TypeOfRequest.TEST;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// The reply must parse as an int, which is then stored in DataSaver.challengeProgress.
    /// </summary>
    public void GetChallengeProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        WWW www = new WWW(server_url + folder + "GetChallengesProgress.php", wwwform);
        currentRequest = TypeOfRequest.GET_CHALLENGE;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// Creates the challenge row; the UPDATE_CHALLENGE fail branch calls it when no row exists to
    /// update.
    /// </summary>
    public void SetChallengeProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("progress", DataSaver.instance.challengeProgress);
        WWW www = new WWW(server_url + folder + "InsertChallengesProgress.php", wwwform);
        currentRequest = TypeOfRequest.SET_CHALLENGE;
        StartCoroutine(WaitForDBAnswer(www));
    }

    /// <summary>
    /// If this fails, the fail handler falls back to SetChallengeProgress.
    /// </summary>
    public void UpdateChallengeProgress()
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("id", FacebookManager.Instance.GetUserId());
        wwwform.AddField("progress", DataSaver.instance.challengeProgress);
        WWW www = new WWW(server_url + folder + "UpdateChallengesProgress.php", wwwform);
        currentRequest = TypeOfRequest.UPDATE_CHALLENGE;
        StartCoroutine(WaitForDBAnswer(www));
    }


    //DELETE users
    public void DeleteUser(string unique_id)
    {

    }
    #endregion

    /// <summary>
    /// Each call overwrites the shared timing fields and _lastRequest, so only the most recent
    /// request is watched for timeout and handled on reply.
    /// </summary>
    IEnumerator WaitForDBAnswer(WWW request)
    {
        _lastRequestTime = Time.time;
        _timeOut = false;
        _pendingOp = true;
        _lastRequest = request;
        yield return request;

        // A reply is dropped after a timeout, or when a newer request has replaced this one.
        if(!_timeOut && request == _lastRequest)
        {
            if (request.error == null)
            {
                // A body of exactly "FAIL" counts as failure even when the HTTP call itself
                // worked.
                if (request.text == "FAIL")
                    SendFailOperation(request.text);
                else
                    SendSuccessOperation(request.text);
            }
            else
            {
                // Transport errors go to the fail handler with the error text instead of the body.
                SendFailOperation(request.error);
            }
        }
    }

    void SendSuccessOperation(string text)
    {
        int userID;
        // Captured first because chained calls below overwrite currentRequest. Example:
        // GET_USERDATA success calls GetUserEquipment, but the closing event still reports
        // GET_USERDATA.
        TypeOfRequest _localRequest = currentRequest;
        _answerFailed = false;
        switch(currentRequest)
        {
            case TypeOfRequest.GET_ID:
                if (int.TryParse(text, out userID))
                {
                    // Resets the world index so the level walk in the read chain starts at world
                    // 0.
                    currentSavedWorld = -1;
                    // CreateCloudData runs before the id is stored and the read chain starts.
                    DataSaver.instance.CreateCloudData();
                    FacebookManager.Instance.SetUserId(userID);
                    _newUser = false;
                    GetUserData();

                }
                else
                {
                    Debug.Log("Couldn't parse db answer into proper int");
                    _answerFailed = true;
                    if (onDBEvent != null)
                        onDBEvent.Invoke(currentRequest, false);
                } 
                break;
            case TypeOfRequest.SET_ID:
                Debug.Log("id created: " + text);
                if (int.TryParse(text, out userID))
                {
                    FacebookManager.Instance.SetUserId(userID);
                    CreateUserData();
                } 
                else
                {
                    Debug.Log("ID parsed not gud");
                    _answerFailed = true;
                    if (onDBEvent != null)
                        onDBEvent.Invoke(currentRequest, false);
                    // A parse failure raises a failed SET_ID event and then retries with GetUser.
                    GetUser();
                }
                break;
            case TypeOfRequest.GET_USERDATA:
                // The literal body "null" means no row was found; it goes to the fail handler,
                // which also sets _answerFailed so no success event follows.
                if (text != "null")
                {
                    // The body is parsed as a JSON object with SimpleJSON and passed to DataSaver
                    // as a whole.
                    SimpleJSON.JSONClass j = SimpleJSON.JSONNode.Parse(text).AsObject;
                    DataSaver.instance.SetCloudData(j);
                    GetUserEquipment();
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_EQUIPMENT:
                if (text != "null")
                {
                    DataSaver.instance.SetCloudEquipment(text);
                    GetUserLevels();
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_LEVELS:
                if (text != "null")
                {
                    // Stores the world just read and asks for the next one; the walk ends when a
                    // world comes back "null".
                    DataSaver.instance.SetWorldProgress(text, currentSavedWorld);
                    GetUserLevels();
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_MISSION:
                if (text != "null")
                {
                    DataSaver.instance.SetCloudMission(text);
                    GetUserSkill();
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_SKILL:
                if(text != "null")
                {
                    //parse int
                    int skillLevel;
                    if (int.TryParse(text, out skillLevel))
                    {
                        DataSaver.instance.SetCloudSkill(skillLevel);
                        GetUserStats();
                    }
                    else
                    {
                        Debug.Log("Couldn't parse user skill.");
                        _answerFailed = true;
                        if (onDBEvent != null)
                            onDBEvent.Invoke(TypeOfRequest.GET_SKILL, false);
                    }
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_STATS:
                if (text != "null")
                {
                    DataSaver.instance.SetCloudStats(text);
                    GetMaxProgress();
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.GET_MAXPROGRESS:
                if (text != "null")
                {
                    // End of the read chain; the bool result is only logged.
                    if(DataSaver.instance.SetCloudMaxProgress(text))
                    {
                        Debug.Log("Everything should be okay, compare progress...");
                    }
                }
                else
                    SendFailOperation(text);
                break;
            case TypeOfRequest.SET_USERDATA:
                Debug.Log("User data created, creating equipment...");
                CreateUserEquipment();
                break;
            case TypeOfRequest.SET_EQUIPMENT:
                Debug.Log("Equipment created, creating levelProgres...");
                currentSavedWorld = -1;
                CreateUserProgress();
                break;
            case TypeOfRequest.SET_LEVELS:
                // currentSavedWorld holds the world just written here.
                Debug.Log("World " + currentSavedWorld + " progress created.");
                // Example: with max world 2, worlds 0, 1 and 2 are written, and after world 2 the
                // chain moves on to missions.
                if(currentSavedWorld < DataSaver.instance.GetMaxWorld())
                {
                    CreateUserProgress();
                }
                else
                {
                    Debug.Log("All progress created, creating mission progres...");
                    CreateUserMission();
                }
                break;
            case TypeOfRequest.SET_MISSION:
                Debug.Log("Mission progress created, creating skill progres...");
                CreateUserSkill();
                break;
            case TypeOfRequest.SET_SKILL:
                Debug.Log("Skill progress created, creating stats...");
                CreateUserStats();
                break;
            case TypeOfRequest.SET_STATS:
                Debug.Log("Stats created, creating max progress...");
                CreateUserMaxProgress();
                break;
            case TypeOfRequest.SET_MAXPROGRESS:
                Debug.Log("max progress created, all data set in the cloud");
                break;
            case TypeOfRequest.UPDATE_USERDATA:
                Debug.Log("userdata updated");
                if (_fullForwardUpdate)
                    UpdateUserEquipment();
                break;
            case TypeOfRequest.UPDATE_EQUIPMENT:
                Debug.Log("equipment updated");
                if (_fullForwardUpdate)
                {
                    // Level updates restart from world 0 on every full update.
                    currentSavedWorld = -1;
                    UpdateUserLevels();
                }    
                break;
            case TypeOfRequest.UPDATE_LEVELS:
                Debug.Log("level " + currentSavedWorld + "progress updated");
                // Called with or without the full-update flag; the walk ends inside
                // UpdateUserLevels once the world passes the maximum.
                UpdateUserLevels();
                break;
            case TypeOfRequest.UPDATE_MISSION:
                Debug.Log("Missions updated");
                if (_fullForwardUpdate)
                    UpdateUserSkill();
                break;
            case TypeOfRequest.UPDATE_SKILL:
                Debug.Log("Skills updated");
				if (_fullForwardUpdate)
                    UpdateUserStats();
                break;
            case TypeOfRequest.UPDATE_STATS:
                Debug.Log("stats updated");
				if (_fullForwardUpdate)
                    UpdateMaxProgress();
                break;
            case TypeOfRequest.UPDATE_MAXPROGRESS:
                Debug.Log("max progress updated");
                if(_fullForwardUpdate)
                {
                    // Cleared before the event so that handlers can start a new full update.
                    _fullForwardUpdate = false;
                    if (onFullForwardUpdate != null)
                        onFullForwardUpdate.Invoke();
                }
                break;
            case TypeOfRequest.TEST:
                Debug.Log("Connection done!");
                _dbaccess = true;
                if (pendingRequest != TypeOfRequest.NONE)
                    GetUser();
                break;
            case TypeOfRequest.GET_CHALLENGE:
                int progress;
                if (int.TryParse(text, out progress))
                {
                    // Stored as parsed; there is no range check.
                    DataSaver.instance.challengeProgress = progress;
                }
                else
                {
                    Debug.Log("Couldn't parse db answer into proper int");
                    _answerFailed = true;
                    if (onDBEvent != null)
                        onDBEvent.Invoke(currentRequest, false);
                }
                break;
            case TypeOfRequest.UPDATE_CHALLENGE:
                break;
            case TypeOfRequest.NONE:
                break;
            default:
                break;
               
        }
        // Skipped when any branch above flagged a failure, including branches that sent the reply
        // to SendFailOperation.
        if (onDBEvent != null && !_answerFailed)
            onDBEvent.Invoke(_localRequest, true);
    }

    void SendFailOperation(string text)
    {
        // Captured for the closing event, since branches below may start new requests.
        TypeOfRequest _localRequest = currentRequest;
        _answerFailed = true;
        switch (currentRequest)
        {
            case TypeOfRequest.GET_ID:
                // When DataSaver reports data already loaded, a missing id is taken as a new
                // account and CreateUser starts the create chain; otherwise the user is logged out
                // and a DataSynch coroutine starts on this object.
                if (DataSaver.instance.IsDataLoaded())
                {
                    Debug.Log("New facebook user, create data");
                    CreateUser();
                    _newUser = true;
                }
                else
                {
                    FacebookManager.Instance.FBLogOut();
                    StartCoroutine(DataSaver.instance.DataSynch());
                }
                break;
            case TypeOfRequest.SET_ID:
                if (FacebookManager.Instance.IsUserLogged())
                    FacebookManager.Instance.FBLogOut();
                break;
            case TypeOfRequest.GET_USERDATA:
                Debug.Log("id found but no data is set");
                break;
            case TypeOfRequest.GET_EQUIPMENT:
                break;
            case TypeOfRequest.GET_LEVELS:
                // At index 1 or higher, at least world 0 has loaded, so the missing world ends the
                // walk. Example: worlds 0 and 1 load, world 2 answers "null", and missions come
                // next. At index 0 the read chain stops here.
                if (currentSavedWorld >= 1)
                {
                    Debug.Log("Should get mission progress next");
                    GetUserMission();
                }
                else
                {
                    Debug.Log("No level progress found in world: " + currentSavedWorld);
                }
                break;
            case TypeOfRequest.GET_MISSION:
                break;
            case TypeOfRequest.GET_SKILL:
                break;
            case TypeOfRequest.GET_STATS:
                break;
            case TypeOfRequest.GET_MAXPROGRESS:
                break;
            case TypeOfRequest.SET_USERDATA:
                Debug.Log("error creating userdata");
                break;
            case TypeOfRequest.SET_EQUIPMENT:
                break;
            case TypeOfRequest.SET_LEVELS:
                break;
            case TypeOfRequest.SET_MISSION:
                break;
            case TypeOfRequest.SET_SKILL:
                break;
            case TypeOfRequest.SET_STATS:
                break;
            case TypeOfRequest.SET_MAXPROGRESS:
                break;
            case TypeOfRequest.UPDATE_USERDATA:
                break;
            case TypeOfRequest.UPDATE_EQUIPMENT:
                break;
            case TypeOfRequest.UPDATE_LEVELS:
                break;
            case TypeOfRequest.UPDATE_MISSION:
                break;
            case TypeOfRequest.UPDATE_SKILL:
                break;
            case TypeOfRequest.UPDATE_STATS:
                break;
            case TypeOfRequest.UPDATE_MAXPROGRESS:
                break;
            case TypeOfRequest.TEST:
                Debug.Log("DB connection failed");
                _dbaccess = false;
                break;
            case TypeOfRequest.NONE:
                break;
            // An update that finds no stored challenge row falls back to an insert with the same
            // value.
            case TypeOfRequest.UPDATE_CHALLENGE:
                Debug.Log("Challenge progress not found, setting new.");
                SetChallengeProgress();
                break;
            default:
                break;
        }
        // Raised for every failure, including ones that start a fallback request; _localRequest
        // keeps the request that failed.
        if (onDBEvent != null)
            onDBEvent.Invoke(_localRequest, false);
    }

    /// <summary>
    /// Builds a JSON object keyed by list index, skipping zeros and quoting values. Example:
    /// [0,5,3] gives { "1":"5","2":"3" }. With no nonzero entries, Remove drops the space after the
    /// brace, giving "{ }".
    /// </summary>
    void GetArrayJson(ref List<int> array, out string json)
    {
        json = "{ ";
        for (int i = 0; i < array.Count; i++)
        {
            if(array[i] != 0)
                json += '"' + i.ToString() + "\":\"" + array[i].ToString() + "\",";
        }
        json = json.Remove(json.Length - 1, 1);
        json += " }";
    }

    /// <summary>
    /// Builds a JSON array of the indices whose value is true. Example: [true,false,true] gives
    /// [0,2]. The EndsWith check keeps an all-false list as "[]".
    /// </summary>
    void GetArrayJson(ref List<bool> array, out string json)
    {
        json = "[";
        for (int i = 0; i < array.Count; i++)
        {
            if (array[i])
                json += i.ToString() + ",";
        }
        if (json.EndsWith(","))
            json = json.Remove(json.Length - 1, 1);
        json += "]";
    }
}
