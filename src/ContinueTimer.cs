/*
 * Continue prompt with a draining fill bar. Paying the diamond cost grants extra shots (15 in
 * timer mode, 3 otherwise), or in challenge mode hands the purchase to challengeUI.BuyShoot. When
 * the player is short of diamonds, the mini shop opens and the countdown pauses.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueTimer : MonoBehaviour
{
	public Image Filler;
    public Image NoButt;
    public Image YesButt;
	public Image rewIcon;
    public Text CostText;
	public Text rewText;
	public bool called;
    public GameObject NoMoreDiamonds;
	public Sprite shoeSprite;
	
	public int diamondCost;

	public bool waitingforbuying;
	public static bool CallContinueAgain;
	public ChallengeLevelUI challengeUI;

	void Start()
	{
		diamondCost = GetDiamondCost();
		CostText.text = diamondCost.ToString();
		if (LevelManager.Timer)
        {
			rewText.text = "+15";
		}
		else
        {
			rewText.text = "+3";
			rewIcon.sprite = shoeSprite;
		}
	}

	void Update()
	{
		// Drains 0.002 per frame, so a full bar lasts 500 frames; the drain pauses while the mini
		// shop is open. Image clamps fillAmount at 0, which lets the equality test fire.
		if(!waitingforbuying)
		Filler.fillAmount -= 0.002f;
		if(Filler.fillAmount == 0 && !called)
        {
			NoButt.GetComponent<Button>().onClick.Invoke();
			gameObject.SetActive(false);
			CostText.text = (LevelManager.LevelInt * 2).ToString();
			called = true;
        }
	}

	public void OhTheyClickedYes()
	{
		if (LevelManager.LevelGameMode != LevelManager.GameMode.Challenge)
        {
			if (diamondCost <= DataSaver.instance.diamonds)
			{
				if (LevelManager.Timer)
				{
					LevelManager.currShoots += 15;
				}
				else
				{
					LevelManager.currShoots += 3;
				}
				DataSaver.instance.diamonds -= diamondCost;

				LevelManager.gameDone = false;
				Filler.fillAmount = 1;

				gameObject.SetActive(false);
				TopBarControl.UpdateTopBar();
				// Each paid continue doubles the price of the next one.
				diamondCost *= 2;
				CostText.text = diamondCost.ToString();
			}
			else
			{
				GetComponent<Animation>().Play("MiniShopIn");
				waitingforbuying = true;
			}
		}
		else
        {
			if(diamondCost <= DataSaver.instance.diamonds)
            {
				challengeUI.BuyShoot();
				gameObject.SetActive(false);
			}
			else
            {
				GetComponent<Animation>().Play("MiniShopIn");
				waitingforbuying = true;
			}
		}
	}

	/// <summary>
	/// Level 12 costs 4 per level (2 + 12/5), so 48, and level 40 costs 400. Levels 41 to 99 cost
	/// level times 10, for example 500 at level 50. From level 100 the cost is capped at 990.
	/// </summary>
	int GetDiamondCost()
    {
		int diamondsPerLevel = 2 + LevelManager.LevelInt / 5;

		if (LevelManager.LevelInt <= 40)
		{
			return LevelManager.LevelInt * diamondsPerLevel;
		}
		if (LevelManager.LevelInt <= 99)
		{
			return LevelManager.LevelInt * 10;
		}
		else
		{
			return 990;
		}
	}
}
