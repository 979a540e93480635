/*
 * Pays rewToGiveB coins once, saves, refreshes the top bar and hides the window; collected blocks
 * a second payment.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowReward : MonoBehaviour {

	public int rewToGiveB;
	public Text B;
	public bool collected;
	public bool rateBool;

	public void Collect () {
		if (!collected) {
			collected = true;
			DataSaver.instance.coins += rewToGiveB;
			DataSaver.instance.SaveData ();
			TopBarControl.UpdateTopBar ();
			gameObject.SetActive (false);
		}
	}
}
