/*
 * Holds the settings of the selected level. The object survives scene loads, and LevelDetails
 * finds it by the name "LevelData".
 */
using UnityEngine;
using Firebase.Analytics;

public class LevelData : MonoBehaviour {

	public int SelectedGameMode;

	public int LevelInt;
	public bool IsTimer;
	public bool IsPoints;

	public int MaxShots;
	public int GoldRew;
	public int SilverRew;
	public int BronzeRew;
	public int GoldReq;
	public int SilverReq;
	public int BronzeReq;
	public int Best;
	public int Cost;
	public bool isWallKick;
	public int GKLevel;

	public int checkpointnumber;

	public bool DianaMobile;
	public bool Tournament;

	void Start () {
		// Kept across scene changes, so the values set on the map are still available after the
		// level scene loads.
		DontDestroyOnLoad (gameObject);

	}
}
