/*
 * Offers the player a timed chance to keep playing by paying diamonds. StartTimer opens the offer
 * window and starts a countdown that Update draws on a fill image and a seconds label. Running out
 * of time, cancelling or a third request calls ui.ShowLevelFailed, while BuyOneShot spends the
 * diamonds, hides the window and hands a new shot to the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Security;

public class OneMoreShotTimer : MonoBehaviour {
    public float allowedTime = 5;
    public Image filler;
    public Image background;
    public GameObject continuePopUp;
    public GameObject miniShop;
    public Text diamondText;
    public Text timeText;
    public ChallengeLevelUI ui;
    private float _startCountTime;
    private bool _counting;
    private int _timesUp;
    private int _diamondCost;

    void Awake() {
        background = GetComponent<Image>();
        HideWindow();
        _timesUp = 0;
        _counting = false;
        _diamondCost  = 50;
    }

    public void StartTimer() {
        // Each instance makes only two offers: the cost goes 50, then 50 * 2 = 100, and a third
        // call fails the level at once.
        if (_timesUp<2) {
            _timesUp++;
            _diamondCost *= _timesUp;
            diamondText.text = _diamondCost.ToString();
            continuePopUp.SetActive(true);
            GetComponent<Image>().enabled = true;
            GetComponent<Animation>().Play("ContinueWindow");
            _startCountTime = Time.time;
            filler.fillAmount = 1;
            _counting = true;
            timeText.text = ((int)allowedTime).ToString();
        }else {
            ui.ShowLevelFailed();
        }
    }

    void Update() {
        if(_counting) {
            // The fill runs from 1 to 0 over allowedTime. The label adds 0.5 before rounding, so
            // with allowedTime 5 and 1.2 s elapsed, 3.8 + 0.5 = 4.3 shows 4.
            float _fillAmount = 1 - ((Time.time - _startCountTime) / allowedTime);
            filler.fillAmount = _fillAmount;
            if (_fillAmount <= 0) {
                _counting = false;
                HideWindow();
                ui.ShowLevelFailed();
            } else {
                timeText.text = ((int)System.Math.Round(_fillAmount * allowedTime + 0.5, System.MidpointRounding.AwayFromZero)).ToString();
            }
        }
    }

    public void CancelBuyShot() {
        HideWindow();
        ui.ShowLevelFailed();
    }

    void HideWindow() {
        miniShop.SetActive(false);
        continuePopUp.SetActive(false);
        background.enabled = false;
    }

    public void BuyOneShot() {
        // The countdown stops before the diamond check, so opening the mini shop leaves no timeout
        // running.
        _counting = false;
        if (_diamondCost <= DataSaver.instance.diamonds) {
            DataSaver.instance.diamonds -= _diamondCost;
            TopBarControl.UpdateTopBar();
            HideWindow();
            ui.BuyShoot();
            Shoot.share.enableTouch();
        } else {
            GetComponent<Animation>().Play("MiniShopIn");
        }
    }
}
