/*
 * Keeps the player's wallet, gear, missions, stats and level progress in one persistent instance
 * and mirrors them to PlayerPrefs. Awake loads the saved text back into fields by reflection. It
 * then builds the heart clock from the saved date, or from hearts and maxHearts, and writes a
 * first save when no coins key exists. SaveData and LoadData walk the same savedFields names. For
 * cloud sync, CreateCloudData must run before the cloud setters fill the cloud dictionary and the
 * star lists. SetCloudMaxProgress then either applies that data or sends the local data up through
 * DataBaseManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's save. Every field in savedFields goes to PlayerPrefs as text under its own name
/// (lists of lists as "a,b;c,d"); the heart clock goes as "energyDate" (UTC, DateFormat).
/// The cloud copy uses the same field names until SetCloudMaxProgress decides which side wins.
/// </summary>
public class DataSaver : MonoBehaviour
{
    public static DataSaver instance;

    const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Each name must be a public field of this class whose type ToText and SetFields handle:
    /// float, int, bool, string or List&lt;List&lt;int&gt;&gt;.
    /// </summary>
    static readonly string[] savedFields = { "coins", "diamonds", "hearts", "maxHearts", "superShots", "adsOff", "GameLanguage",
        "equipments", "currMission", "currMissionCounter", "skillLevel", "totalShoots", "totalGoals", "topCornerGoals", "poleHits",
        "bestGoalStreak", "maxDistGoal", "superShotsDone", "challengeProgress", "completedLevels", "currentStage", "allStars",
        "savedAllStars", "passedLevelsStars", "intentosNivel" };

    public float coins = 200;
    public float diamonds = 10;
    public float hearts = 5;
    public float maxHearts = 5;
    public float superShots = 3;
    public bool adsOff;
    public string GameLanguage = "English";

    /// <summary>
    /// One list per GearType SHIRT..BALLS: -1 hidden, 0 buyable, 1-2 owned, 3 in use.
    /// </summary>
    public List<List<int>> equipments = new List<List<int>> {
        new List<int> { 3, 0, 0, 0, 0, 0, 0, 0, -1, -1 },
        new List<int> { 3, 0, 0, 0, 0, 0, 0, 0, -1, -1 },
        new List<int> { 3, 0, 0, 0, 0, 0, 0, 0, -1, -1 },
        new List<int> { 3, 0, 0, 0, 0, 0, 0, 0, -1, -1 } };

    /// <summary>
    /// Indexed by mission number from 1; the entry after the last mission is never reached.
    /// </summary>
    public int[] missionReqs = { 0, 5, 10, 15, 20, 25, 30, 40, 10, 10, int.MaxValue };
    public int currMission = 1;
    public int currMissionCounter;
    public int skillLevel;

    public int totalShoots;
    public int totalGoals;
    public int topCornerGoals;
    public int poleHits;
    public int bestGoalStreak;
    public int maxDistGoal;
    public int superShotsDone;

    public int challengeProgress;
    public int completedLevels;
    public int currentStage;
    public int allStars;
    public int savedAllStars;
    /// <summary>
    /// Per stage, the stars of each passed level in order.
    /// </summary>
    public List<List<int>> passedLevelsStars = new List<List<int>> { new List<int>(), new List<int>() };
    public int intentosNivel;

    public EnergyManager energy;

    /// <summary>
    /// Becomes true only at the end of the first instance's Awake, after loading and the heart
    /// clock.
    /// </summary>
    bool _dataLoaded;
    /// <summary>
    /// Holds text in the same form PlayerPrefs uses, keyed by savedFields names, so SetFields can
    /// apply it directly.
    /// </summary>
    Dictionary<string, string> cloud;
    List<List<int>> cloudStars;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Checked before LoadData, because a first start has no coins key and is saved once
            // the heart clock exists.
            bool firstStart = !PlayerPrefs.HasKey("coins");
            LoadData();
            if (PlayerPrefs.HasKey("energyDate"))
            {
                // Read with the same format and invariant culture that SaveData writes.
                DateTime date = DateTime.ParseExact(PlayerPrefs.GetString("energyDate"), DateFormat, CultureInfo.InvariantCulture);
                energy = new EnergyManager(new SerializableDateTime(date), (int)hearts);
            }
            else
            {
                // With no saved date, the clock starts from the current and maximum hearts.
                energy = new EnergyManager((int)hearts, (int)maxHearts);
            }
            if (firstStart)
            {
                SaveData();
            }
            energy.UpdateEnergyFromManager();
            _dataLoaded = true;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public bool IsDataLoaded()
    {
        return _dataLoaded;
    }

    public void SaveData()
    {
        foreach (string field in savedFields)
        {
            // Each field is read by name through reflection and stored as text under that same
            // name.
            PlayerPrefs.SetString(field, ToText(GetType().GetField(field).GetValue(this)));
        }
        // Only the energy manager's date is stored here; the heart count itself is saved as the
        // hearts field.
        SerializableEnergyManager savedEnergy = new SerializableEnergyManager(energy);
        PlayerPrefs.SetString("energyDate", savedEnergy.date.ToDateTime().ToString(DateFormat, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            SaveData();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

    void LoadData()
    {
        // Fields with no stored key are left out and keep their current values, which are the
        // defaults on a first start.
        Dictionary<string, string> saved = new Dictionary<string, string>();
        foreach (string field in savedFields)
        {
            if (PlayerPrefs.HasKey(field))
            {
                saved[field] = PlayerPrefs.GetString(field);
            }
        }
        SetFields(saved);
    }

    /// <summary>
    /// After a failed login: the local save again, on the top bar.
    /// </summary>
    public IEnumerator DataSynch()
    {
        yield return null;
        LoadData();
        energy.UpdateEnergyFromManager();
        TopBarControl.UpdateTopBar();
    }

    void SetFields(Dictionary<string, string> values)
    {
        foreach (KeyValuePair<string, string> value in values)
        {
            System.Reflection.FieldInfo field = GetType().GetField(value.Key);
            // Lists of lists go through ToLists. Every other type is converted from invariant
            // text, so "True" becomes a bool and "12.5" a float.
            if (field.FieldType == typeof(List<List<int>>))
            {
                field.SetValue(this, ToLists(value.Value));
            }
            else
            {
                field.SetValue(this, Convert.ChangeType(value.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }

    static string ToText(object value)
    {
        // Example: {{3,0},{1}} becomes "3,0;1". Other values use invariant text, so a float keeps
        // its dot.
        List<List<int>> lists = value as List<List<int>>;
        if (lists != null)
        {
            List<string> parts = new List<string>();
            foreach (List<int> list in lists)
            {
                parts.Add(string.Join(",", list));
            }
            return string.Join(";", parts);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    static List<List<int>> ToLists(string text)
    {
        List<List<int>> lists = new List<List<int>>();
        // Example: "3,0;;1" gives three lists with the middle one empty, and "" gives one empty
        // list.
        foreach (string part in text.Split(';'))
        {
            lists.Add(ToList(part));
        }
        return lists;
    }

    static List<int> ToList(string text)
    {
        List<int> list = new List<int>();
        // RemoveEmptyEntries turns an empty part into an empty list instead of a parse error.
        foreach (string item in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(int.Parse(item, CultureInfo.InvariantCulture));
        }
        return list;
    }

    #region Cloud
    /// <summary>
    /// Must run before any other cloud setter, because they all write into these collections.
    /// </summary>
    public void CreateCloudData()
    {
        cloud = new Dictionary<string, string>();
        cloudStars = new List<List<int>>();
    }

    /// <summary>
    /// Some cloud keys differ in name or case and are stored under the local field names. AdsOff's
    /// 0/1 number becomes "True" or "False" text.
    /// </summary>
    public void SetCloudData(SimpleJSON.JSONClass data)
    {
        cloud["coins"] = data["coins"].Value;
        cloud["diamonds"] = data["diamonds"].Value;
        cloud["hearts"] = data["hearts"].Value;
        cloud["maxHearts"] = data["MaxHearts"].Value;
        cloud["superShots"] = data["SuperShots"].Value;
        cloud["adsOff"] = (data["AdsOff"].AsInt == 1).ToString();
    }

    public void SetCloudEquipment(string text)
    {
        cloud["equipments"] = text;
    }

    public void SetWorldProgress(string text, int world)
    {
        // Pads with empty lists so any world index can be set; a world that is never set stays
        // empty.
        while (cloudStars.Count <= world)
        {
            cloudStars.Add(new List<int>());
        }
        cloudStars[world] = ToList(text);
    }

    public void SetCloudMission(string text)
    {
        SimpleJSON.JSONNode mission = SimpleJSON.JSONNode.Parse(text);
        cloud["currMission"] = mission["currentMission"].Value;
        cloud["currMissionCounter"] = mission["currentCounter"].Value;
    }

    public void SetCloudSkill(int skill)
    {
        cloud["skillLevel"] = skill.ToString();
    }

    public void SetCloudStats(string text)
    {
        SimpleJSON.JSONNode stats = SimpleJSON.JSONNode.Parse(text);
        foreach (string field in new[] { "totalShoots", "totalGoals", "topCornerGoals", "poleHits", "bestGoalStreak", "maxDistGoal", "superShotsDone" })
        {
            cloud[field] = stats[field].Value;
        }
    }

    /// <summary>
    /// Cloud ahead of the local progress: the cloud copy replaces the local data and is saved.
    /// Otherwise the local data goes up. False only when the text cannot be read.
    /// </summary>
    public bool SetCloudMaxProgress(string text)
    {
        int world;
        int level;
        try
        {
            // A missing or non-numeric maxWorld or maxLevel lands in the catch and returns false
            // before any data changes.
            SimpleJSON.JSONNode progress = SimpleJSON.JSONNode.Parse(text);
            world = int.Parse(progress["maxWorld"].Value, CultureInfo.InvariantCulture);
            level = int.Parse(progress["maxLevel"].Value, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return false;
        }

        // The cloud wins only when strictly ahead. Example: local world 1 with 4 passed levels
        // against cloud world 1 level 5 means the cloud wins, while a tie keeps local.
        if (world > GetMaxWorld() || (world == GetMaxWorld() && level > GetMaxLevel()))
        {
            SetFields(cloud);
            // Stage lists sent by the cloud replace local ones by index; local stages beyond
            // cloudStars stay.
            for (int i = 0; i < cloudStars.Count; i++)
            {
                if (i < passedLevelsStars.Count)
                {
                    passedLevelsStars[i] = cloudStars[i];
                }
                else
                {
                    passedLevelsStars.Add(cloudStars[i]);
                }
            }
            // Totals are recomputed from the merged stars. Example: stages {3,2} and {1} give
            // completedLevels 3 and allStars 6.
            currentStage = world;
            completedLevels = 0;
            allStars = 0;
            foreach (List<int> stage in passedLevelsStars)
            {
                completedLevels += stage.Count;
                foreach (int stars in stage)
                {
                    allStars += stars;
                }
            }
            savedAllStars = allStars;
            SaveData();
            energy.UpdateEnergyFromManager();
            TopBarControl.UpdateTopBar();
        }
        else
        {
            // Local progress is equal or ahead, so it is sent up instead.
            DataBaseManager.Instance.UpdateUserData(true);
        }
        return true;
    }

    public string GetEquipmentData()
    {
        return ToText(equipments);
    }

    public string GetLevelProgressData(int world)
    {
        // Comma text of the world's stars, the form SetWorldProgress reads back.
        return string.Join(",", passedLevelsStars[world]);
    }

    public int GetMaxWorld()
    {
        return currentStage;
    }

    public int GetMaxLevel()
    {
        // The max level is the number of passed levels in the current stage.
        return passedLevelsStars[currentStage].Count;
    }
    #endregion
}
