/*
 * Holds a manager reference and a shots text field, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLevelDebugger : MonoBehaviour {
	public ChallengeLevelManager manager;
	public Text shootsText;

}
