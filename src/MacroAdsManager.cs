using UnityEngine;

/// <summary>
/// Shows interstitials unless the player bought the no-ads option. A resume after the game
/// itself sent the player out (mail, store link) shows none.
/// </summary>
public class MacroAdsManager : MonoBehaviour
{
    static MacroAdsManager instance;

    public bool noAdAfterOnPause;

    public static MacroAdsManager Instance
    {
        get { return instance; }
    }

    public bool NoAds
    {
        get { return DataSaver.instance.adsOff; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ShowInterstitial()
    {
        if (!NoAds)
        {
            AdinCube.Interstitial.Show();
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            return;
        }
        if (noAdAfterOnPause)
        {
            noAdAfterOnPause = false;
        }
        else
        {
            ShowInterstitial();
        }
    }
}
