/*
 * Drives the level selection panel for challenges. Start builds the level list from this object's
 * children, picks the player's saved progress and shows it. UpdateLevel fills the title, reward
 * texts and objective rows for one level, or shows the level as locked when progress has not
 * reached it. NextLevel and PreviousLevel step through the list with wrap-around. PlayLevel starts
 * the load after a one-frame delay, using the ChallengeLevelSetter at currentLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeDetails : MonoBehaviour {
	public List<ChallengeLevelSetter> levels;
	public GameObject objectivePrefab;

	[Space]
	[Header("Level Details UI")]
	public Text levelTitle;
	public Text diamondsText;
	public Text heartsText;
	public Text coinsText;

	public RectTransform objectiveParent;
	public GameObject _lock;
	public GameObject CheckmarkCompletedLevel;

	int currentLevel;
	Vector2 contentSize;
	[Space]
	[Header("Life Animation")]
	public CoinToTarget heartPrefab;
	public Image LifeTopBar;
	public Image playButtonLife;
	public Sprite heartSprite;
	public GameObject noLifesWindow;

	bool loadingLevel;

	void Start () {
		loadingLevel = false;
		// Keeps the width of the objective container so UpdateLevel only changes its height.
		contentSize = objectiveParent.sizeDelta;
		currentLevel = DataSaver.instance.challengeProgress;
		Debug.Log(currentLevel);
		// The list must exist before the clamp below, which uses levels.Count.
		LoadLevels ();
		// Progress can equal the number of levels once every level is done, so it is clamped to
		// the last index.
		if (currentLevel >= levels.Count) {
			currentLevel = levels.Count - 1;
		}
		UpdateLevel (currentLevel);
	}

	public void LoadLevels () {
		levels = new List<ChallengeLevelSetter> ();
		// Level index equals child order under this transform.
		for (int i = transform.childCount, j = 0; j < i; j++) {
			levels.Add (transform.GetChild (j).GetComponent<ChallengeLevelSetter> ());
		}
	}

	public void UpdateLevel (int level) {
		if (level < levels.Count) {
			// A level is playable when its index is at most challengeProgress; it counts as
			// completed only when strictly below.
			if (level <= DataSaver.instance.challengeProgress) {
				CheckmarkCompletedLevel.SetActive (level < DataSaver.instance.challengeProgress);
				_lock.SetActive (false);
				currentLevel = level;
				ChallengeLevelSetter currentLevelSetter = levels[currentLevel];
				
				// Level details UI
				levelTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Level") + " " + (currentLevelSetter.levelNumber + 1);
				diamondsText.text = "" + currentLevelSetter.diamondsToEarn;
				coinsText.text = "" + currentLevelSetter.goldToEarn;
				heartsText.text = "" + currentLevelSetter.heartsToEarn;

				// Delete all previous objectives
				GameObject auxiliaryGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
				while (objectiveParent.childCount > 0) {
					objectiveParent.GetChild (0).SetParent (auxiliaryGameObject.transform);
				}
				Destroy (auxiliaryGameObject);
				// Generate new objectives
				int objectiveCount = currentLevelSetter.objectives.Length;
				if (objectiveCount > 0) {
					for (int i = 0; i < objectiveCount; i++) {
						GameObject newObjective = Instantiate (objectivePrefab, objectiveParent);
						newObjective.transform.GetChild (0).GetComponent<Text> ().text = currentLevelSetter.objectives [i].ToString ();
						// The last objective row loses the prefab's second child.
						if (i == currentLevelSetter.objectives.Length - 1) {
							Destroy (newObjective.transform.GetChild (1).gameObject);
						}
					}
				}
				// Adjust size
				contentSize.y = 62 * objectiveCount;
				objectiveParent.sizeDelta = contentSize;
				objectiveParent.anchoredPosition = new Vector3 (objectiveParent.anchoredPosition.x, 0);
			} else {
				CheckmarkCompletedLevel.SetActive (false);
				_lock.SetActive (true);
				currentLevel = level;

				// Level details UI
				levelTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Level") + " " + (currentLevel + 1);
				diamondsText.text = "???";
				coinsText.text = "???";
				heartsText.text = "???";

				// Delete all previous objectives
				GameObject auxiliaryGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
				while (objectiveParent.childCount > 0) {
					objectiveParent.GetChild (0).SetParent (auxiliaryGameObject.transform);
				}
				Destroy (auxiliaryGameObject);
			}
		}
	}

	public void NextLevel () {
		// Wraps around: with five levels, index 4 goes to 0.
		if (currentLevel < levels.Count - 1) {
			currentLevel++;
		} else {
			currentLevel = 0;
		}
		UpdateLevel (currentLevel);
	}

	public void PreviousLevel () {
		// Wraps around: index 0 goes to the last index.
		if (currentLevel > 0) {
			currentLevel--;
		} else {
			currentLevel = levels.Count - 1;
		}
		UpdateLevel (currentLevel);
	}

	public void PlayLevel () {
		// At least one heart is needed. loadingLevel keeps repeated taps from starting more than
		// one load.
		if (DataSaver.instance.hearts >= 1 && !loadingLevel) {
			loadingLevel = true;
			StartCoroutine (LoadMyLevel ());
		} else if (!loadingLevel) {
			noLifesWindow.SetActive (true);
		}
	}

	IEnumerator LoadMyLevel () {
		// Waits one frame before handing the level to the scene loader.
		yield return null;
		LoadCurrentLevel ();
	}

	void LoadCurrentLevel() {
		levels [currentLevel].LoadLevel ();
	}
}
