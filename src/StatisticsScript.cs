/*
 * Fills the statistics screen each time it is enabled. It first adjusts the saved goal and shot
 * totals so they agree with each other, then writes raw counts into Texts and ratios into
 * Percents. It counts unlocked equipment on the way, and that count is shown last.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsScript : MonoBehaviour
{
    public Text[] Texts;
    public Text[] Percents;
    public int TotalMissions, TotalLevels, TotalItems, unlockedItems;
    public void OnEnable()
    {
        // The three checks run in this order so that afterwards topCornerGoals <= totalGoals <=
        // totalShoots. For example, shots 5, goals 7 and corner 2 gives goals 5. Corner 8, shots 5
        // and goals 3 raises goals to 8 and then shots to 8. The changes are written back to
        // DataSaver.
        if (DataSaver.instance.totalGoals > DataSaver.instance.totalShoots)
            DataSaver.instance.totalGoals = DataSaver.instance.totalShoots;
        if (DataSaver.instance.totalGoals < DataSaver.instance.topCornerGoals)
            DataSaver.instance.totalGoals = DataSaver.instance.topCornerGoals;
        if (DataSaver.instance.totalShoots < DataSaver.instance.totalGoals)
            DataSaver.instance.totalShoots = DataSaver.instance.totalGoals;

        Texts[0].text = DataSaver.instance.totalShoots + string.Empty;
        Texts[1].text = DataSaver.instance.totalGoals + string.Empty;
        Texts[2].text = DataSaver.instance.topCornerGoals + string.Empty;
        Texts[3].text = DataSaver.instance.poleHits + string.Empty;
        Texts[4].text = DataSaver.instance.bestGoalStreak + string.Empty;
        Texts[5].text = DataSaver.instance.maxDistGoal + " m";
        Texts[6].text = DataSaver.instance.superShotsDone + string.Empty;
        // Collecting a mission increments currMission, so one less is the number already
        // completed.
        Texts[7].text = DataSaver.instance.currMission - 1 + "/" + TotalMissions;
        Texts[9].text = DataSaver.instance.completedLevels + "/" + TotalLevels;

        unlockedItems = 0;
        // Walks every row of equipments using the item count of row 0. Each entry equal to 2 adds
        // one to unlockedItems.
        for (int i = 0; i < DataSaver.instance.equipments[0].Count; i++)
        {
            int j = 0;
            for (; j < DataSaver.instance.equipments.Count; j++)
            {
                if (DataSaver.instance.equipments[j][i] == 2)
                    unlockedItems++;
            }
        }
        // The clamping above makes totalShoots at least as large as a nonzero goal or corner
        // count. A zero count shows an empty string rather than 0%. For example, 7 goals from 20
        // shots shows 35%.
        if (DataSaver.instance.totalGoals != 0)
            Percents[1].text = Mathf.RoundToInt((float)DataSaver.instance.totalGoals / DataSaver.instance.totalShoots * 100) + "%";
        else
            Percents[1].text = string.Empty;
        if (DataSaver.instance.topCornerGoals != 0)
            Percents[2].text = Mathf.RoundToInt((float)DataSaver.instance.topCornerGoals / DataSaver.instance.totalShoots * 100) + "%";
        else
            Percents[2].text = string.Empty;
        if (DataSaver.instance.poleHits != 0)
            Percents[3].text = Mathf.RoundToInt((float)DataSaver.instance.poleHits / DataSaver.instance.totalShoots * 100) + "%";
        else
            Percents[3].text = string.Empty;
        // For example, currMission 4 with TotalMissions 12 gives 3/12, shown as 25%.
        Percents[7].text = Mathf.RoundToInt((float)(DataSaver.instance.currMission - 1) / TotalMissions * 100) + "%";
        Percents[8].text = Mathf.RoundToInt((float)unlockedItems / TotalItems * 100) + "%";
        Percents[9].text = Mathf.RoundToInt((float)DataSaver.instance.completedLevels / TotalLevels * 100) + "%";

        Texts[8].text = unlockedItems + "/" + TotalItems;
    }
}
