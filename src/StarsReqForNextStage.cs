/*
 * Shows the player's total stars against the required count and, once the total reaches it,
 * unlocks the linked button and hides this requirement panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsReqForNextStage : MonoBehaviour
{
    public int reqstars;
    public Text MyText;
    public Image Lock;
    public GameObject MyButton;

    private void Start()
    {
        MyText.text = string.Empty + DataSaver.instance.allStars + "/" + reqstars;
        if (DataSaver.instance.allStars >= reqstars)
        {
            Lock.gameObject.SetActive(false);
            MyButton.GetComponent<Button>().interactable = true;

            // When the stars fall short, the panel stays visible and the button keeps its current
            // state.
            this.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
    }
}
