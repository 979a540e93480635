/*
 * Gear shop and wardrobe. It fills the item slots for one gear type, previews the chosen item on
 * the view materials, equips owned items on the in-use materials and sells items for coins.
 * Ownership is kept in DataSaver.equipments[type][item] as codes: a negative code hides the slot,
 * 0 means for sale, 1 and 2 mean owned, and 3 means in use. Awake calls SetMaterials, which
 * applies the equipped gear and caches it in currentGear before Start opens type 0; SaveEquipment
 * later compares against that cache. The ball index also sets the trail texture, and the pants
 * index sets the socks texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationManager : MonoBehaviour
{
    [Tooltip("Indicate which folder in Resources are we going to take the textures from")]
    [Header("Game Resources")]
    [Space]

    public string game = "BeachSoccer";

    [System.Serializable]
    public class Objetos
    {
        public Sprite[] imagen;
        public int[] precio;
    }

    public enum GearType
    { SHIRT, PANTS, BOOTS, BALLS, TRAILS, SOCKS }

    /// <summary>
    /// Per gear type, the item sprites and coin prices, indexed by item number.
    /// </summary>
    public Objetos[] imagenes;
	public Material[] tempMats;
	public Material[] usingMats;
	public Material viewSocks;
	public Material usingSocks;
	public Material viewEsf;
	public Material usingEsf;
	public Material viewHex;
	public Material usingHex;
	public GameObject sphereBall;
	public GameObject hexBall;
	public Sprite checkedSprite;
	public Sprite lockedSprite;
	public Sprite[] toUnlockIcons;
	public GameObject toDisable;
	public GameObject unlockWarning;
	public Transform content;
	public Text priceText;
	public GameObject noCoinsWindow;
	private AudioSource audioSource;

	/// <summary>
	/// Current list selection; PurchaseSelected buys this item.
	/// </summary>
	int selectedItemNumber;
	int selectedItemType;
    /// <summary>
    /// Number of slots under content; SelectItemsType always hides the last one.
    /// </summary>
    private int maxEquips;

	Color unlockedColor;
	Color lockedColor;

    /// <summary>
    /// In-use item index for the first four gear types, filled by SetMaterials.
    /// </summary>
    List<int> currentGear;

    void Awake()
    {
		unlockedColor = new Color(1, 1, 1);
		lockedColor = new Color(0.25f, 0.25f, 0.25f);
		SetMaterials();
	}

	public void SetMaterials()
    {
		currentGear = new List<int>();
		maxEquips = content.childCount;
		// Only SHIRT, PANTS, BOOTS and BALLS are read; trails and socks follow the ball and pants
		// indices.
		for (int i = 0; i < 4; i++)
		{
			currentGear.Add(GetUsingIndex(i));
			Texture gearTexture = ResourceLoader.GetGearTexture(game,(GearType)i,currentGear[i]);

			// The ball also sets the trail texture, held in usingMats[TRAILS].
			if(i == (int)GearType.BALLS)
            {
				// Ball index 1, or 11 and above, uses the sphere model; every other index uses the
				// hex model.
				if (currentGear[i] == 1 || currentGear[i] >= 11)
				{
					usingEsf.mainTexture = gearTexture;
					viewEsf.mainTexture = gearTexture;
					sphereBall.SetActive(true);
					hexBall.SetActive(false);
				}
				else
				{
					usingHex.mainTexture = gearTexture;
					viewHex.mainTexture = gearTexture;
					sphereBall.SetActive(false);
					hexBall.SetActive(true);
				}

				usingMats[(int)GearType.TRAILS].mainTexture = ResourceLoader.GetGearTexture(game, GearType.TRAILS, currentGear[i]);
            }
            else
            {
				usingMats[i].mainTexture = gearTexture;
				tempMats[i].mainTexture = gearTexture;
            }
			
			if(i == (int)GearType.PANTS)
            {
				// Socks take the same index as the pants.
				gearTexture = ResourceLoader.GetGearTexture(game,GearType.SOCKS,currentGear[i]);
				usingSocks.mainTexture = gearTexture;
				viewSocks.mainTexture = gearTexture;
            }
		}
	}

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		SelectItemsType(0);
	}

	public void SelectItemsType(int itemType)
	{
		selectedItemType = itemType;
		int equipLength = imagenes[selectedItemType].imagen.Length;

		// Slots past the type's sprite count, or with a negative code, are hidden.
		for (int i = 0; i < maxEquips - 1; i++)
		{
			if (i < equipLength)
            {
				if (DataSaver.instance.equipments[itemType][i] >= 0)
				{
					if (!content.GetChild(i).gameObject.activeInHierarchy)
						content.GetChild(i).gameObject.SetActive(true);

					content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = imagenes[selectedItemType].imagen[i];
					if (itemType == (int)GearType.PANTS)
					{
						content.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(50, 45);
					}
					else
					{
						content.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(40, 37.5f);
					}
				}
				else
				{
					content.GetChild(i).gameObject.SetActive(false);
				}
			}
            else
            {
				content.GetChild(i).gameObject.SetActive(false);
			}
		}
        content.GetChild(maxEquips - 1).gameObject.SetActive(false);

		// currentGear has four entries, so itemType must be below TRAILS here.
		currentGear[itemType] = GetUsingIndex(itemType);

		SelectEquip(currentGear[itemType]);

		// CheckSelected must run after CheckLocks. Both set the overlay image on child 1, and the
		// checkmark pass has to override the lock pass.
		CheckLocks();
		CheckSelected();

	}

	/// <summary>
	/// Selecting an owned item (code 1 or more) equips it at once and saves locally. Otherwise only
	/// the view materials change, as a preview, and either the price panel or the unlock hint is
	/// shown.
	/// </summary>
	public void SelectEquip(int number)
    {
		GetComponent<AudioSource>().Play();
		selectedItemNumber = number;

		int unlocked = DataSaver.instance.equipments[selectedItemType][selectedItemNumber];
		Texture gearTexture = ResourceLoader.GetGearTexture(game, (GearType)selectedItemType,selectedItemNumber);

		if (unlocked >= 1)
		{
			if (selectedItemType == (int)GearType.BALLS)
			{
				if (number == 1 || number >= 11)
				{
					sphereBall.SetActive(true);
					hexBall.SetActive(false);
					usingEsf.mainTexture = gearTexture;
					viewEsf.mainTexture = gearTexture;
				}
				else
				{
					sphereBall.SetActive(false);
					hexBall.SetActive(true);
					usingHex.mainTexture = gearTexture;
					viewHex.mainTexture = gearTexture;
				}
				usingMats[(int)GearType.TRAILS].mainTexture = ResourceLoader.GetGearTexture(game, GearType.TRAILS, selectedItemNumber);
			}
			else
			{
				tempMats[selectedItemType].mainTexture = gearTexture;
				usingMats[selectedItemType].mainTexture = gearTexture;
			}

			toDisable.SetActive(false);
			unlockWarning.SetActive(false);
			// Makes this the only code 3 in its row, demoting the previous one to 2.
			SetUsingIndex(number);
			if (selectedItemType == (int)GearType.PANTS)
			{
				gearTexture = ResourceLoader.GetGearTexture(game,GearType.SOCKS,selectedItemNumber);
				viewSocks.mainTexture = gearTexture;
				usingSocks.mainTexture = gearTexture;
			}
			CheckSelected();
			DataSaver.instance.SaveData();
		}
		else
		{
			if (selectedItemType == (int)GearType.BALLS)
			{
				if(number == 1 || number >= 11)
				{
					viewEsf.mainTexture = gearTexture;
					sphereBall.SetActive(true);
					hexBall.SetActive(false);
				}
                else
                {
					viewHex.mainTexture = gearTexture;
					sphereBall.SetActive(false);
					hexBall.SetActive(true);
				}
            }
			else
			{
				tempMats[selectedItemType].mainTexture = gearTexture;

				if (selectedItemType == (int)GearType.PANTS)
				{
					viewSocks.mainTexture = ResourceLoader.GetGearTexture(game, GearType.SOCKS, selectedItemNumber);
				}
			}

			// Code 0 is for sale and shows its price; a negative code shows the unlock hint with
			// the type's icon.
			if (unlocked == 0)
			{
				priceText.text = imagenes[selectedItemType].precio[number].ToString();
				toDisable.SetActive(true);
				unlockWarning.SetActive(false);
			}
			else
			{
				unlockWarning.SetActive(true);
				toDisable.SetActive(false);
				unlockWarning.transform.GetChild(0).GetComponent<Image>().sprite = toUnlockIcons[selectedItemType];
			}
		}
	}
	void CheckLocks()
	{
		int equipLength = imagenes[selectedItemType].imagen.Length;
		for (int i = 0; i < equipLength; i++)
		{
			int unlocked = DataSaver.instance.equipments[selectedItemType][i];

			// Locked items get the lock overlay and a dark grey tint (0.25).
			if(unlocked < 1)
			{
				content.GetChild(i).GetChild(1).GetComponent<Image>().sprite = lockedSprite;
				content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = true;
				content.GetChild(i).GetChild(0).GetComponent<Image>().color = lockedColor;
			}
			else
			{
				content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = false;
				content.GetChild(i).GetChild(0).GetComponent<Image>().color = unlockedColor;
			}
		}
	}

	private void CheckSelected()
	{
		int equipLength = imagenes[selectedItemType].imagen.Length;
		for (int i = 0; i < equipLength; i++)
		{
			int unlocked = DataSaver.instance.equipments[selectedItemType][i];

			// Only owned items are changed here. Code 3 shows the checkmark, code 2 hides the
			// overlay, and code 1 keeps what CheckLocks set.
			if (unlocked >= 2)
			{
				if(unlocked >= 3)
				{
					content.GetChild(i).GetChild(1).GetComponent<Image>().sprite = checkedSprite;
					content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = true;
				}
				else
				{
					content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	public void PurchaseSelected()
	{
		// On success the item is marked in use, and SelectItemsType rebuilds the list and equips
		// the item through SelectEquip before the save and upload.
		if (DataSaver.instance.coins >= imagenes[selectedItemType].precio[selectedItemNumber])
		{
			DataSaver.instance.coins -= (int)imagenes[selectedItemType].precio[selectedItemNumber];
			DataSaver.instance.equipments[selectedItemType][selectedItemNumber] = 3;
            TopBarControl.UpdateTopBar();
            SetUsingIndex(selectedItemNumber);
			SelectItemsType(selectedItemType);
			DataSaver.instance.SaveData();
			if (FacebookManager.Instance.IsUserLogged())
			{
				DataBaseManager.Instance.UpdateUserData(false);
				DataBaseManager.Instance.UpdateUserEquipment();
			}
		}
		else
		{
			noCoinsWindow.SetActive(true);
		}
	}

	int GetUsingIndex(int category)
    {
		// Categories from TRAILS onward are read from the BALLS row.
		if(category >= (int)GearType.TRAILS)
        {
			category = (int)GearType.BALLS;
        }

		int index = 0;
		int equipLength = DataSaver.instance.equipments[category].Count;
		// Returns the last index holding code 3, or 0 if none does. Example: the row [2, 3, 0]
		// gives 1.
		for (int i = 0; i < equipLength; i++)
		{
			if (DataSaver.instance.equipments[category][i] == 3)
			{
				index = i;
			}
		}
		return index;
	}

	private void SetUsingIndex(int itemNumber)
	{
		int equipLength = DataSaver.instance.equipments[selectedItemType].Count;
		for (int i = 0; i < equipLength; i++)
		{
			if (DataSaver.instance.equipments[selectedItemType][i] == 3)
			{
				DataSaver.instance.equipments[selectedItemType][i] = 2;
			}
		}
		DataSaver.instance.equipments[selectedItemType][itemNumber] = 3;
	}

	public void SaveEquipment()
    {
		int itemTypeLength = 4;
		bool valuesChanged = false;
		// Stops at the first type whose in-use index differs from the cache. One change is enough
		// to save locally and, when logged in, upload the equipment.
		for (int i = 0; i < itemTypeLength && !valuesChanged; i++)
		{
			int equipmentUsing = GetUsingIndex(i);
			if(equipmentUsing != currentGear[i])
            {
				valuesChanged = true;
				currentGear[i] = equipmentUsing;
            }
		}
		if (valuesChanged)
		{
			
			DataSaver.instance.SaveData();
			if (FacebookManager.Instance.IsUserLogged())
			{
				DataBaseManager.Instance.UpdateUserEquipment();
			}
		}
	}

	public void ShowQuitAd()
	{
	}

	public void ShowEnterAd()
	{
		// The interstitial is shown only while ads are not turned off.
		if(!DataSaver.instance.adsOff)
        {
			MacroAdsManager.Instance.ShowInterstitial();
        }
	}

    /// <summary>
    /// Re-applies the equipped gear to both view and in-use materials, which undoes any preview of
    /// an unowned item, and leaves currentGear unchanged.
    /// </summary>
    public void ViewCurrent()
    {
        int itemTypeLength = 4;
        for (int i = 0; i < itemTypeLength; i++)
        {
            int equipmentUsing = GetUsingIndex(i);
            Texture gearTexture = ResourceLoader.GetGearTexture(game,(GearType)i,equipmentUsing);

            if (i == (int)GearType.BALLS)
            {
                if (equipmentUsing == 1 || equipmentUsing >= 11)
                {
                    usingEsf.mainTexture = gearTexture;
                    viewEsf.mainTexture = gearTexture;
                    sphereBall.SetActive(true);
                    hexBall.SetActive(false);
                }
                else
                {
                    usingHex.mainTexture = gearTexture;
                    viewHex.mainTexture = gearTexture;
                    sphereBall.SetActive(false);
                    hexBall.SetActive(true);
                }

                usingMats[(int)GearType.TRAILS].mainTexture = ResourceLoader.GetGearTexture(game,GearType.TRAILS,equipmentUsing);
            }
            else
            {
                usingMats[i].mainTexture = gearTexture;
                tempMats[i].mainTexture = gearTexture;
                if (i == (int)GearType.PANTS)
                {
                    gearTexture = ResourceLoader.GetGearTexture(game,GearType.SOCKS,equipmentUsing);
                    usingSocks.mainTexture = gearTexture;
                    viewSocks.mainTexture = gearTexture;
                }
            }
        }
    }
}
