/*
 * Drives the challenge screens from ChallengeLevelSettings.Instance, which must already exist when
 * Awake builds one row per objective and hands each objective its row. The shot count shows the
 * phases left. Buying a shot adds a phase and prepares it. The end windows either pay the level's
 * rewards or take one heart, then save.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Challenge level screens: objective rows, shots left, the one-more-shot offer and the end
/// windows.
/// </summary>
public class ChallengeLevelUI : MonoBehaviour {
	public ChallengeObjectiveUI objectivePrefab;
	public Transform objectiveParent;
	public Text shootsText;
	public OneMoreShotTimer oneMoreShotTimer;
	public GameObject levelCompleteWindow;
	public GameObject levelFailedWindow;
	public Text diamondsText, coinsText, heartsText;

	void Awake () {
		for (int i = 0; i < ChallengeLevelSettings.Instance.GetTotalObjectives (); i++) {
			ChallengeObjectiveUI row = Instantiate (objectivePrefab, objectiveParent);
			row.objective = ChallengeLevelSettings.Instance.GetObjective (i);
			row.objective.SetUIManager (row);
		}
	}

	public void UpdateShoots () {
		// Example: 5 phases with the current phase at 2 shows 3 shots left.
		shootsText.text = (ChallengeLevelSettings.Instance.numberOfPhases - ChallengeLevelSettings.Instance.GetCurrentPhase ()).ToString ();
	}

	public void ShowOneMoreTry () {
		oneMoreShotTimer.StartTimer ();
	}

	/// <summary>
	/// The caller has already charged for the shot.
	/// </summary>
	public void BuyShoot () {
		// One more phase is allowed; GetPhase clamps it, so it reuses the last phase's setup.
		ChallengeLevelSettings.Instance.numberOfPhases++;
		GetComponent<ChallengeLevelManager> ().PreparePhase ();
	}

	public void ShowLevelComplete () {
		ChallengeLevelSettings settings = ChallengeLevelSettings.Instance;
		DataSaver.instance.diamonds += settings.diamondsToEarn;
		DataSaver.instance.coins += settings.goldToEarn;
		DataSaver.instance.hearts += settings.heartsToEarn;
		// Rewards are added, energy is refreshed and the save is written before the top bar
		// redraws.
		DataSaver.instance.energy.UpdateEnergyFromManager ();
		DataSaver.instance.SaveData ();
		TopBarControl.UpdateTopBar ();
		diamondsText.text = settings.diamondsToEarn.ToString ();
		coinsText.text = settings.goldToEarn.ToString ();
		heartsText.text = settings.heartsToEarn.ToString ();
		levelCompleteWindow.SetActive (true);
	}

	public void ShowLevelFailed () {
		DataSaver.instance.hearts -= 1;
		DataSaver.instance.energy.UpdateEnergyFromManager ();
		DataSaver.instance.SaveData ();
		TopBarControl.UpdateTopBar ();
		levelFailedWindow.SetActive (true);
	}
}
