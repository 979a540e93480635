using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script to control Single mission components.
/// </summary>
public class SingleMissionScript : MonoBehaviour
{
    /// <summary>
    /// Reference to Mission Title text.
    /// </summary>
    public Text Title;

    /// <summary>
    /// Reference to mission details text.
    /// </summary>
    public Text Details;

    /// <summary>
    /// Reference to progress bar.
    /// </summary>
    public Scrollbar LoadingBar;

    /// <summary>
    /// Reference to Mission Lock sprite.
    /// </summary>
    public Image Lock;

    /// <summary>
    /// Reference to mission completed button.
    /// </summary>
    public Button CollectButt;

    /// <summary>
    /// Reference to mission coins reward text.
    /// </summary>
    public Text CoinsText;

    /// <summary>
    /// Reference to Mission progress bar text.
    /// </summary>
    public Text CounterText;

    /// <summary>
    /// Reference to HomeStartActionController.
    /// </summary>
    public HomeStartActionController homeControler;

    /// <summary>
    /// Reference to current mission int from 1 to N.
    /// </summary>
    public int thisMission;

    /// <summary>
    /// Reference to mission requirement goals to be completed.
    /// </summary>
    public int MaxInt;

    /// <summary>
    /// Reference to mission Reward.
    /// </summary>
    public int Reward;

    /// <summary>
    /// Reference to mission Coin sprite.
    /// </summary>
    public Sprite coinSprite;

    /// <summary>
    /// Reference to Animated coin prefab.
    /// </summary>
    public CoinToTarget thePrefab;

    /// <summary>
    /// Reference to mission source coin image transform.
    /// </summary>
    public Transform sourceCoin;

    /// <summary>
    /// Reference to mission final coin ummage transform.
    /// </summary>
    public Transform finalCoin;

    /// <summary>
    /// Reference to level EventSystem.
    /// </summary>
    public GameObject eventSystem;

    /// <summary>
    /// Array to store sound sources.
    /// </summary>
    public AudioSource[] audioSource;

    /// <summary>
    /// Refernece to Levle select popup image.
    /// </summary>
    public GameObject warningImg0;

    /// <summary>
    /// Reference to Level select popup image.
    /// </summary>
    public GameObject warningImg1;

    /// <summary>
    /// Start Mission initial status based on player actual mission status.
    /// </summary>
    public void InitializeMission()
    {
        // Mission number comes from the sibling position, so the first child is mission 1 and
        // children must stay in mission order.
        thisMission = transform.GetSiblingIndex() + 1;

        // Missions already collected are hidden. Only the current mission and later ones stay in
        // the list.
        if (thisMission < DataSaver.instance.currMission) { this.gameObject.SetActive(false); return; }

        string lan = DataSaver.instance.GameLanguage;
        Title.text = Localization.GetString(lan, "Missions.Title") + " " + thisMission;
        Details.text = Localization.GetString(lan, "Missions.Desc" + thisMission);
        CoinsText.text = Reward + string.Empty;

        // Only the current mission animates its progress and loses the lock. Later missions show 0
        // progress at half opacity.
        if (thisMission == DataSaver.instance.currMission)
        {
            float counter = DataSaver.instance.currMissionCounter;
            StartCoroutine(AnimateProgressBar(counter));
            Lock.enabled = false;
            transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
        }
        else if (thisMission > DataSaver.instance.currMission)
        {
            CounterText.text = string.Empty + 0 + "/" + MaxInt;
            transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
        }
    }

    /// <summary>
    /// Click event to collect mission reward.
    /// </summary>
    public void CollectClick()
    {
        StartCoroutine(GiveCoins());
        // Input is blocked while the coins fly. LastCoinReached turns the event system back on.
        eventSystem.SetActive(false);
    }

    private IEnumerator GiveCoins()
    {
        // The reward is split over 20 coins. For example, a reward of 100 gives 5 per coin, and
        // the label counts down by 5 each step.
        float rewPerCoin = Reward / 20.0f;
        for (int i = 0; i < 20; i++)
        {
            var coin = Instantiate(thePrefab, finalCoin.transform.parent.parent);
            coin.transform.position = sourceCoin.transform.position;
            coin.Target = finalCoin.transform;
            coin.GetComponent<Image>().sprite = coinSprite;
            coin.rewType = CoinToTarget.RewardType.Coin;
            coin.Source = sourceCoin;
            coin.addMainValue = true;
            coin.ExplosionRange = 10;
            coin.explosionSpeed = 6;
            coin.speed = 100;
            coin.scaleToTargetSpeed = 0.05f;
            coin.PointsToGive = rewPerCoin;
            // Coin sounds alternate between the first two sources, so audioSource needs at least
            // two entries.
            coin.audioSource = this.audioSource[i % 2];
            // Only the last coin finishes the mission and may show an interstitial.
            if(i == 19)
            {
                coin.updateText = () => { LastCoinReached(); };
                if(!MacroAdsManager.Instance.NoAds)
                {
                    MacroAdsManager.Instance.ShowInterstitial();
                }
            }
            Reward = (int)(rewPerCoin * (19 - i));
            CoinsText.text = Reward + string.Empty;

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void LastCoinReached()
    {
        GetComponent<Animation>().Play("CloseMission");

        transform.parent.parent.GetComponent<Animation>().Play("MoveUp");
        // The next mission's sibling index equals thisMission, because the index is mission number
        // minus one.
        if (thisMission < transform.parent.childCount && transform.parent.GetChild(thisMission) != null)
            transform.parent.GetChild(thisMission).GetComponent<Animation>().Play("OpenMission");

        // Saved progress moves to the next mission with its counter reset to zero.
        DataSaver.instance.currMission++;
        DataSaver.instance.currMissionCounter = 0;
        DataSaver.instance.SaveData();
        
        // Remote mission data is updated only for a logged-in user.
        if(FacebookManager.Instance.IsUserLogged())
        {
            DataBaseManager.Instance.UpdateUserMissions();
            DataBaseManager.Instance.UpdateUserData(false);
        }

        eventSystem.SetActive(true);
        if (warningImg0 != null)
            warningImg0.SetActive(false);
        if (warningImg1 != null)
            warningImg1.SetActive(false);
    }

    /// <summary>
    /// Progress is clamped to MaxInt. Input stays blocked during the fill when the goal is already
    /// met, so Collect can't be pressed mid-animation.
    /// </summary>
    private IEnumerator AnimateProgressBar(float actualint)
    {
        if (actualint >= MaxInt)
        {
            eventSystem.SetActive(false);
            actualint = MaxInt;
        }

        yield return new WaitForSeconds(0.3f);

        float t = 0.0f;
        // For example, a counter of 3 with MaxInt 10 fills the bar to 0.3 over about one second.
        float fillTarget = actualint / (float)MaxInt;
        while (t < 1.0f)
        {
            t += Time.deltaTime / 1.0f;
            LoadingBar.size = Mathf.Lerp(0, fillTarget, t);
            CounterText.text = string.Empty + (int)(actualint * Mathf.Clamp01(t)) + "/" + MaxInt;
            yield return null;
        }

        if (actualint >= MaxInt)
        {
            eventSystem.SetActive(true);
        }

        // Collect becomes usable only once the requirement is reached.
        if (actualint >= MaxInt)
        {
            actualint = MaxInt;
            CollectButt.interactable = true;
            CollectButt.transform.parent.GetComponent<Animation>().Play();
        }
    }
}
