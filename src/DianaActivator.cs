/*
 * Polls the game mode each frame and activates MyChild once it is Diana; Enabled stops the
 * activation from repeating, so setting it beforehand blocks activation.
 */
using UnityEngine;

public class DianaActivator : MonoBehaviour
{

    public bool Enabled;
    public GameObject MyChild;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (LevelManager.LevelGameMode == LevelManager.GameMode.Diana && !Enabled)
        {
            MyChild.SetActive(true);
            Enabled = true;
        }
    }
}
