/*
 * Runs the challenge gameplay scene. Awake shows one ball model based on saved equipment. Start
 * resets the challenge and prepares the first phase. Each finished shot, reported through
 * GoalDetermine.EventFinishShoot, counts goals and checks objectives, then NextShoot waits one
 * second, advances the phase and calls PreparePhase again. PreparePhase either saves progress and
 * shows completion, sets up the next phase, or ends with the one-more-try screen. canPreparePhase
 * is re-armed by Shoot.EventShoot, so each shot schedules at most one NextShoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

[RequireComponent(typeof(ChallengeLevelUI))]
public class ChallengeLevelManager : MonoBehaviour {

	[Header("Level Transforms")]
	public Transform ball, barrier, goalKeeper, goalKeeperClone;
	[Space]
	[Header("Scripts References")]
	public ChallengeLevelUI ui;
	[Header("Balls")]
	[Space]
	public GameObject esfBall;
	public GameObject hexBall;

	int currentGoals;
	bool canPreparePhase = true;
	void Awake () {
		FirebaseAnalytics.SetCurrentScreen ("Challenges", "Challenges");
		ui = GetComponent<ChallengeLevelUI> ();
		LevelManager.gameDone = false;
		int ballIndex = 0;
		// Takes the index of the last ball marked 3 in equipments. Index 1 or 11 and above
		// selects esfBall; no match leaves 0, which selects hexBall.
		for (int i = 0, j = DataSaver.instance.equipments[(int)CustomizationManager.GearType.BALLS].Count; i < j; i++) {
			if (DataSaver.instance.equipments[(int)CustomizationManager.GearType.BALLS][i] == 3) {
				ballIndex = i;
			}
		}
		if (ballIndex == 1 || ballIndex >= 11) {
			esfBall.SetActive (true);
			hexBall.SetActive (false);
		} else {
			esfBall.SetActive (false);
			hexBall.SetActive (true);
		}
	}
	public void CanPreparePhase () {
		Debug.Log ("eo"); 
		canPreparePhase = true;
	}

	public int GetChallengeLevel () {
		// Levels are stored from zero, so the value shown is one higher.
		return ChallengeLevelSettings.Instance.levelNumber + 1;
	}
	public void PreparePhase () {
		//check requirements are done
		bool objectivesFinished = CheckRequirements ();
		if (!objectivesFinished) {
			//check if it's the last phase
			if (ChallengeLevelSettings.Instance.GetCurrentPhase () < ChallengeLevelSettings.Instance.numberOfPhases) {
				// The goalkeeper is removed for phases without one; the null check skips this once
				// it has been destroyed.
				if (!ChallengeLevelSettings.Instance.GetGoalKeeper () && goalKeeper != null) {
					Destroy (goalKeeper.gameObject);
					Destroy (goalKeeperClone.gameObject);
				}
				//load positions with level settings
				Shoot.share.reset(ChallengeLevelSettings.Instance.GetBallCoordinatePosition(0), ChallengeLevelSettings.Instance.GetBallCoordinatePosition(2));
				ChallengeLevelSettings.Instance.SetRequirements(-1);
				LevelManager.gameDone = false;
				CameraManager.share.reset();
				Shoot.share.SetPlayerPos();
				ChallengeLevelSettings.Instance.SetBarrier();
				Shoot.share.enableTouch();
			} else {
				//finish level
				LevelManager.gameDone = true;
				Shoot.share.disableTouch();
				ui.ShowOneMoreTry();
			}

		} else {

			//save completed level 
			if (ChallengeLevelSettings.Instance.levelNumber >= DataSaver.instance.challengeProgress) {
				DataSaver.instance.challengeProgress = ChallengeLevelSettings.Instance.levelNumber + 1;
				if (FacebookManager.Instance.IsUserLogged()) {
					DataBaseManager.Instance.UpdateChallengeProgress();
				}
			}

			LevelManager.gameDone = true;
			Shoot.share.disableTouch();
			ui.ShowLevelComplete();

			DataSaver.instance.SaveData();
		}

		ui.UpdateShoots ();
	}

	// Use this for initialization
	void Start () {
		ChallengeLevelSettings.Instance.ResetChallenge();
		currentGoals = 0;
		PreparePhase();

		// Adds one to intentosNivel each time the scene starts.
		DataSaver.instance.intentosNivel++;
	}
	/// <summary>
	/// Handlers are added and removed in pairs, so a disabled manager no longer receives shot
	/// events.
	/// </summary>
	void OnEnable () {
		GoalDetermine.EventFinishShoot += ShootFinished;
		Shoot.EventShoot += CanPreparePhase;
	}
	void OnDisable () {
		GoalDetermine.EventFinishShoot -= ShootFinished;
		Shoot.EventShoot -= CanPreparePhase;
	}
	public void ShootFinished (bool isGoal, Area area) {
		Debug.Log ("shootFinished(" + isGoal + ", " + area + ");");
		if (isGoal) {
			currentGoals++;
			ChallengeLevelSettings.Instance.CheckObjective (area);
		}
		// The flag is cleared here and set again only on the next shot, so a second finish event
		// for the same shot does not advance the phase twice.
		if (canPreparePhase) {
			canPreparePhase = false;
			StartCoroutine (NextShoot());
		}
	}

	IEnumerator NextShoot () {
		yield return new WaitForSeconds (1f);
		ChallengeLevelSettings.Instance.PassPhase ();
		PreparePhase ();
	}

	//returns if the level is done
	//if positive, need to save level completed
	public bool CheckRequirements () {
		return ChallengeLevelSettings.Instance.IsLevelComplete ();
	}

	public void UsePowerUp (int powerUp) {
		// The int from the UI is cast to POWER_UP. This method only logs, and FREEZE does nothing.
		switch((POWER_UP)powerUp) {
		case POWER_UP.FIREBALL:
			if (DataSaver.instance.superShots > 0) {
				Debug.Log ("POR LA BOLA DE FUEGO");
			} else {
				Debug.LogError ("No Fireballs available");
			}
		break;

		case POWER_UP.FREEZE:
		break;
		}
	}
}
