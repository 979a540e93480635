/*
 * Drives a one-time gift button that unlocks at a level threshold. SetGift decides visibility from
 * the "LastGiftCollecte" PlayerPrefs value and DataSaver's completed level count. StartWindow
 * hands the reward to the reward window and saves rewardLevel, so later SetGift calls hide the
 * gift.
 */
using UnityEngine;

public class GiftScript : MonoBehaviour {

	public int rewardLevel;
	public int rewAmountA;
	public int rewAmountB;

	public WindowReward rewWindow;

	public bool enableRating;
	public bool isActive;

	public HomeStartActionController homeStarter;

	void Start () {
		isActive = false;
		SetGift ();
	}

	public void SetGift(){
		if (PlayerPrefs.HasKey ("LastGiftCollecte")) {
			// The gift is collectable while the stored level is below rewardLevel. For example,
			// with rewardLevel 5 it shows once completedLevels reaches 4.
			if (PlayerPrefs.GetInt ("LastGiftCollecte") < rewardLevel) {
				if (DataSaver.instance.completedLevels >= rewardLevel - 1) {
					isActive = true;
					transform.localScale = Vector3.one;
					GetComponent<Animation> ().Play ();
					homeStarter.isGift = true;
				} else {
					isActive = false;
				}
			} else {
				isActive = false;
				gameObject.SetActive (false);
			}
		} else {
			if (DataSaver.instance.completedLevels >= rewardLevel - 1) {
				isActive = true;
				transform.localScale = Vector3.one;
				GetComponent<Animation> ().Play ();
				homeStarter.isGift = true;
			} else {
				isActive = false;
			}
		}
	}

	void OnEnable(){
		if (isActive) {
			GetComponent<Animation> ().Play ();
		}
	}

	/// <summary>
	/// The isActive check makes collection one-shot. The flag is cleared before the window opens,
	/// so repeated taps do nothing.
	/// </summary>
	public void StartWindow(){
		if (isActive) {
			isActive = false;

			rewWindow.gameObject.SetActive (true);
			rewWindow.rewToGiveB = rewAmountB;

			rewWindow.B.text = rewAmountB.ToString ();

			rewWindow.collected = false;

			// Persisting rewardLevel makes the stored value no longer below it, so the next
			// SetGift takes the hide branch.
			PlayerPrefs.SetInt ("LastGiftCollecte", rewardLevel);

			rewWindow.rateBool = false;

			gameObject.SetActive (false);
		}
	}
}
