using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One objective row of a challenge level: its text with progress and a done mark.
/// </summary>
public class ChallengeObjectiveUI : MonoBehaviour {
	public Text objectiveText;
	public GameObject doneMark;
	public Objective objective;

	public void UpdateChallenge (bool done) {
		objectiveText.text = objective.ToString () + " " + objective.GetCurrentGoals () + "/" + objective.GetTotalGoals ();
		doneMark.SetActive (done);
	}
}
