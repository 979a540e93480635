using UnityEngine;
using UnityEngine.UI;

public class TopPannelInfo : MonoBehaviour
{
    public Text CoinsText;
    public Text SuperShotsText;
    public Text LivesText;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The values are re-read from DataSaver every frame, so no change events are needed.
        CoinsText.text = string.Empty + DataSaver.instance.coins;
        SuperShotsText.text = string.Empty + DataSaver.instance.superShots;
        LivesText.text = string.Empty + DataSaver.instance.hearts + "/" + DataSaver.instance.maxHearts;
    }
}
