/*
 * Keeps the top bar's heart, coin, diamond and fire ball counts and the heart recharge timer
 * current. Awake copies the text fields into static references so the static UpdateTopBar can
 * refresh them from anywhere. Start and the loading of two named scenes run a recharge check, and
 * Update repeats it once per second while recharging. Energy gain and spend events update the
 * lives text and the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TopBarControl : MonoBehaviour
{
    public Text LivesText, CoinsText, Diamonds, FireBalls;
    /// <summary>
    /// These hold the fields of whichever bar ran Awake most recently.
    /// </summary>
    public static Text LivesTextS, FireBallsS, CoinsTextS, DiamondsS;
    public Text rechargeTimeText;
    public RectTransform botBar;
    public RectTransform distanceText;
    public RectTransform botonEspecial;
    public RectTransform tutorial, vestuarioBarOne, vestuarioBarTwo, vestuarioBarThree, vestuarioBarFour;
    public AnimationClip animClip;

    /// <summary>
    /// Time.time of the last recharge check. Update compares against it to call UpdateTime at most
    /// once per second.
    /// </summary>
    private float _lastEnergyCheckTime;
    private EnergyManager energy;    

    private void OnEnable()
    {
        // Removed again in OnDisable, so a disabled bar no longer receives energy or scene events.
        EnergyManager.onEnergyGain += OnEnergyChanged;
        EnergyManager.onEnergySpent += OnEnergyChanged;
        SceneManager.sceneLoaded += OnSceneLoaded;     
    }

    private void OnDisable()
    {
        EnergyManager.onEnergyGain -= OnEnergyChanged;
        EnergyManager.onEnergySpent -= OnEnergyChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {        
        // Both named scenes get the same refresh. Other scenes get none.
        if (scene.name == "Level1") { UpdateEnergy(); }
        else if (scene.name == "ChallengeLevel") { UpdateEnergy(); }
    }

    private void Awake()
    {
        // Cleared when this bar has no fire ball text, so UpdateTopBar skips it instead of writing
        // to a field left by an earlier bar.
        if (FireBalls != null)
        {
            FireBallsS = FireBalls;
        }
        else
        {
            FireBallsS = null;
        }

        LivesTextS = LivesText;
        CoinsTextS = CoinsText;
        DiamondsS = Diamonds;
    }

    // Use this for initialization
    void Start()
    {
        UpdateEnergy();
    }

    void LoadBanner()
    {
        if (!MacroAdsManager.Instance.NoAds)
        {
            string sceneName = SceneManager.GetActiveScene().name;

            if (sceneName == "Level1")
            {
                // In Level1, LevelInt of 2 or less on stage 0 counts as the tutorial and returns
                // early.
                bool tutorialOn = (LevelManager.LevelInt <= 2 && DataSaver.instance.currentStage == 0);
                if (tutorialOn) { return; }                
            }            
        }
    }

    public void HideBanner() { }

    /// <summary>
    /// Takes the energy manager from DataSaver on first use, then checks recharges, restarts the
    /// one-second timer and redraws the static texts.
    /// </summary>
    public void UpdateEnergy()
    {
        // comprobando rechargas
        if (energy != null)
        {
            energy.CheckForRecharges();
            _lastEnergyCheckTime = Time.time;
        }
        else
        {
            energy = DataSaver.instance.energy;
            energy.CheckForRecharges();
            _lastEnergyCheckTime = Time.time;
        }
        UpdateTopBar();
    }

    // Update is called once per frame
    void Update()
    {
        // comprobando recarga cada segundo
        if (energy != null && energy.IsRecharging() && DataSaver.instance.IsDataLoaded() && Time.time - _lastEnergyCheckTime >= 1)
        {
            energy.UpdateTime();
            _lastEnergyCheckTime = Time.time;
        }
    }

    public static void UpdateTopBar()
    {        
        if (FireBallsS != null) { FireBallsS.text = DataSaver.instance.superShots + string.Empty; }        
        LivesTextS.text = string.Empty + DataSaver.instance.hearts;        
        CoinsTextS.text = string.Empty + DataSaver.instance.coins;        
        DiamondsS.text = string.Empty + Mathf.RoundToInt(DataSaver.instance.diamonds);
    }

    /// <summary>
    /// quantity is compared with the saved heart count. When it is higher, the countdown text is
    /// refreshed only after one animation clip length per extra heart. For example, 3 saved hearts
    /// with quantity 5 waits two clip lengths.
    /// </summary>
    public void OnEnergyChanged(int quantity, int time)
    {        
        if (energy == null) { energy = DataSaver.instance.energy; }
        if (energy != null) { LivesText.text = energy.GetEnergy().ToString(); }

        if (quantity > (int)DataSaver.instance.hearts)
        {
            int amount = quantity - (int)DataSaver.instance.hearts;
            StartCoroutine(ChargeHearts(amount));
        }
        else
        {
            UpdateTimeText();
        }
    }

    IEnumerator ChargeHearts(int amount)
    {
        while (amount > 0)
        {
            yield return new WaitForSeconds(animClip.length);
            amount--;
        }

        UpdateTimeText();
    }

    void UpdateTimeText()
    {
        if (DataSaver.instance.hearts < DataSaver.instance.maxHearts)
        {
            int time = energy.GetTimeToRecharge();
            int minutes = 0;
            string timeText = string.Empty;

            // Splits the seconds left into whole minutes and remaining seconds. For example, 125
            // becomes 2 minutes and 5 seconds.
            while (time >= 60)
            {
                time -= 60;
                minutes++;
            }

            // Single-digit seconds get a leading zero, so that case shows 2:05.
            if(time < 10)
                timeText = minutes.ToString() + ":0" + time.ToString();
            else
                timeText = minutes.ToString() + ":" + time.ToString();

            rechargeTimeText.text = timeText;
        }
        else
        {
            // At or above maxHearts there is no countdown, so the localized max label is shown.
            rechargeTimeText.text = Localization.GetString(DataSaver.instance.GameLanguage, "Energy.Max");
        }
    }
}
