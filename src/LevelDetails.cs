/*
 * Shows the details window for a level and starts it or asks for a life reset. ReciveUpdateData
 * copies the fields of the object named "LevelData" and fills either the tournament panel or the
 * normal panel with requirement, reward and cost texts. PrepareLevelToLoad saves the map scroll
 * position, then loads the level if hearts cover Cost. The `started` flag makes loading happen
 * once and blocks CloseWindow afterwards.
 */
using UnityEngine;
using System.Collections;
using Firebase.Analytics;
using UnityEngine.UI;

public class LevelDetails : MonoBehaviour {

	public int SelectedGameMode;
	public int LevelInt;
	public bool IsTimer;
	public int MaxShots;
	public int GoldRew;
	public int SilverRew;
	public int BronzeRew;
	public int GoldReq;
	public int SilverReq;
	public int BronzeReq;
	public int Best;
	public int Cost;

	public int checkpointnumber;

	public bool tournament;

	/// <summary>
	/// Set once a load begins. It is never cleared here, so the window cannot start a second load
	/// or close itself afterwards.
	/// </summary>
	private bool started;

	public int tournamentNumber;

	public Text ModeTitle;

	public Text GoldReqText;
	public Text SilverReqText;
	public Text BronzeReqText;

	public Text GoldRewText;
	public Text SilverRewText;
	public Text BronzeRewText;
	public Text CostRewText;

	public Text LevelNumberText;

	public GameObject Stars3;
	public GameObject Stars2;
	public GameObject Stars1;

	public Image bandera;

	public GameObject ResetLives;

	public Image LifeTopBar;
	public Image playButtonLife;

	public ScrollMapPosition SaverMap;

	public GameObject LifeAnimationObject;

	public Sprite[] Icons;
	public Sprite[] Banderas;

	public Sprite heartSprite;

	public Image Icon;

	public LevelSystem lvlSys;

	public CoinToTarget objPref;

	public GameObject normalLevel;
	public GameObject tournamentLevel;

	public void ReciveUpdateData(){
		LevelData levelData =GameObject.Find ("LevelData").GetComponent<LevelData>();
		checkpointnumber = levelData.checkpointnumber;

		LevelInt = levelData.LevelInt;
		IsTimer = levelData.IsTimer;
		
		MaxShots= levelData.MaxShots;

		GoldRew = levelData.GoldRew;
		SilverRew = levelData.SilverRew;
		BronzeRew = levelData.BronzeRew;

		GoldReq = levelData.GoldReq;
		SilverReq= levelData.SilverReq;
		BronzeReq= levelData.BronzeReq;

		Best= levelData.Best;

		Cost= levelData.Cost;

		SelectedGameMode = levelData.SelectedGameMode;

		tournament = levelData.Tournament;

		// The title key is built from the mode number. For example, mode 3 looks up
		// "LevelDetails.Mode3".
		ModeTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Mode"+SelectedGameMode);

		if (tournament) {
						// Only the next unplayed level (completedLevels + 1) shows the tournament
						// panel's first child, with its cost and title. Any other tournament level
						// shows the second child.
						if (LevelInt == DataSaver.instance.completedLevels+1) {
								tournamentLevel.transform.GetChild(0).gameObject.SetActive(true);
								tournamentLevel.transform.GetChild(1).gameObject.SetActive(false);


							  ModeTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Tournament");

							  tournamentLevel.SetActive(true);
							  normalLevel.SetActive(false);

				  	 		  CostRewText.text = "" + Cost;

					  		  // Banderas is indexed by stage, so it needs an entry for every stage
					  		  // reachable here.
					  		  bandera.sprite = Banderas[DataSaver.instance.currentStage];
						} else {
								tournamentLevel.transform.GetChild(0).gameObject.SetActive(false);
								tournamentLevel.transform.GetChild(1).gameObject.SetActive(true);

								tournamentLevel.SetActive(true);
								normalLevel.SetActive(false);

								bandera.sprite = Banderas[DataSaver.instance.currentStage];
									}
						
				}else{
						int tempIconIndex = SelectedGameMode;
						// Mode 8 reuses the icon at index 4. Every other mode indexes Icons by its
						// own number, so Icons must cover the highest mode used.
						if(SelectedGameMode == 8){
							tempIconIndex = 4;
						}

						normalLevel.SetActive(true);
						tournamentLevel.SetActive(false);


                                    Icon.sprite = Icons[tempIconIndex];



                                    GoldReqText.text = "" + GoldReq;
							  		SilverReqText.text = "" + SilverReq;
							  		BronzeReqText.text = "" + BronzeReq;

							  		GoldRewText.text = "" + GoldRew;
							  		SilverRewText.text = "" + SilverRew;
							  		BronzeRewText.text = "" + BronzeRew;

							  		CostRewText.text = "" + Cost;

									LevelNumberText.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Level") + " " + LevelInt.ToString();
				}
	}

	public void PrepareLevelToLoad(){
		SaverMap.SaveLastPos ();
		// For example, Cost 1 with 0 hearts skips loading and sends reset data for checkpoint
		// index checkpointnumber − 1.
		if (DataSaver.instance.hearts >= Cost) {
								if (!started) {
										StartCoroutine (LoadMyLevel ());
										started = true;
								}
						} else {
								lvlSys.SendReseetData (checkpointnumber - 1);
						}
	}

	IEnumerator LoadMyLevel(){
		// Always loads the "Level1" scene by name. The level's settings travel in the persistent
		// LevelData object.
		GameObject.Find ("LoadingScreen").GetComponent<LevelLoader> ().LoadMyLevel ("Level1");
		yield return null;
	}

	public void CloseWindow () {
		if (!started) {
		
			gameObject.GetComponent<Animation>().Play ("LvlDetails");
			// Waits 0.2 s before deactivating, so the "LvlDetails" animation has time to play.
			StartCoroutine (Disable());
		}
	}

	IEnumerator Disable(){
		yield return new WaitForSeconds (0.2f);
		gameObject.SetActive (false);
	}
}
