/*
 * Runs the home screen's startup sequence as a phase counter that NextPhase advances. StartActions
 * either sends the player into the first tutorial levels or starts the phases. Phase 0 checks the
 * chest. Phase 1 opens the bot window when the mission requirement is met. Phase 2 is reached
 * again through CloseBotWindow. Phase 4 sends data for the next level. Update separately enforces
 * a 10 s timeout on a Facebook login started with StartCountLogging.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Firebase.Analytics;

public class HomeStartActionController : MonoBehaviour {

	public int phase;

	public ChestRewardController chestScript;

	public Button botButton;

	public LevelSystem levelSystem;

	public bool isGift;

	public GameObject rateWindow;

	public LevelLoader loader;

	public GameObject tutBlocker;
	public GameObject tutDesactivate;

	public bool NewTutorial;

	bool firstTimeActions;

	bool _logging;

	float startCountTime;
	float maxCountTime;

	void Awake(){
		maxCountTime = 10f;
		firstTimeActions = false;
	}

	void Start () {
		FirebaseAnalytics.SetCurrentScreen ("Home", "Home");
		DataSaver.instance.intentosNivel = 0;
		StartActions ();
	}

	public void StartCountLogging(){
		_logging = true;
		startCountTime = Time.time;
	}

	public void Logged () {
		_logging = false;
	}

	/// <summary>
	/// passedLevels is the count of entries for the current stage; below 3 in stage 0 the tutorial
	/// runs.
	/// </summary>
	public void StartActions(){
		Debug.Log ("haha" + DataSaver.instance.passedLevelsStars [DataSaver.instance.currentStage].Count);

		// Counts the entries for the current stage. In stage 0, fewer than 3 of them select one of
		// the tutorial branches below.
		int passedLevels = DataSaver.instance.passedLevelsStars [DataSaver.instance.currentStage].Count;

		if (passedLevels > 2 || DataSaver.instance.currentStage > 0) {
			NextPhase();
		} else {

			// With no levels played, the first level loads immediately without the loading
			// screen's transition, and the tutorial blocker covers the home UI.
			if(passedLevels == 0){
				levelSystem.SendData (1);

				loader.LoadMyLevel("Level1", true);
				tutDesactivate.SetActive(false);
				tutBlocker.SetActive(true);
			}else if(NewTutorial){
				NextPhase();
			}else if(passedLevels == 1){
				levelSystem.SendData (2);
                tutDesactivate.SetActive(false);
                tutBlocker.SetActive (true);
			}else if(passedLevels == 2){
				levelSystem.SendData (3);
				if(!NewTutorial){
	                tutDesactivate.SetActive(false);
	                tutBlocker.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Phase -1 matches no case, so the next NextPhase only moves the counter to 0.
	/// </summary>
	public void FirstTimeActions(){
		if (!firstTimeActions) {
			firstTimeActions = true;

			phase = -1;
			
			StartCoroutine (Chest ());
		}
	}

	public void NextPhase(){

		bool goNext = false;

		switch (phase) {
		case 0:
			StartCoroutine (Chest ());
			break;
//Play
		case 1:   // 1) Inicio
			// When the mission counter has reached its requirement, the bot button opens its
			// window and the sequence pauses at phase 2 until CloseBotWindow. Otherwise it runs
			// straight on.
			if(DataSaver.instance.missionReqs[DataSaver.instance.currMission]<=DataSaver.instance.currMissionCounter){
				botButton.onClick.Invoke ();
				Debug.Log ("OpenWindow");
			}else
			{
				goNext=true;
			}

			break;

		case 2: // La pantalla de bot es cerrada
			// Traced from phase 1 with the requirement unmet: case 1 sets goNext and phase becomes
			// 2. Here phase becomes 3, and the increment below makes it 4. The recursive call then
			// runs case 4 and ends at phase 5, so case 3 is not reached on this path.
			phase++;
			goNext=true;
			break;

		case 3:
			if (isGift) {
                rateWindow.SetActive(false);
			}

		break;

		case 4:
			levelSystem.SendData (DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count + 1);
			break;
		}

		// Every call advances the phase by one, including calls where no case matches.
		phase++;

		if (goNext) {
			NextPhase ();
		}

		goNext = false;
	}

	public void CloseBotWindow () {
		// Only closing the bot window at phase 2 resumes the sequence. Closing it at other times
		// has no effect.
		if (phase == 2) {
		
			StartCoroutine (WaitAfterCloseBotWindow ());
		}
	}

	/// <summary>
	/// Waits three frame ends so the chest UI can finish setting up before CheckStars.
	/// </summary>
	IEnumerator Chest(){
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		chestScript.CheckStars ();
	}
	IEnumerator WaitAfterCloseBotWindow(){
		yield return new WaitForSeconds (0.5f);
		NextPhase ();
	}

	void Update(){
		if (_logging) {
			// If Logged was not called within maxCountTime (10 s), the Facebook session is dropped
			// and data sync runs on the object named "Saver".
			if ((Time.time - startCountTime) > maxCountTime) {
				_logging = false;

				FacebookManager.Instance.FBLogOut();
				StartCoroutine (GameObject.Find("Saver").GetComponent<DataSaver>().DataSynch());
			}
		}
	}
}
