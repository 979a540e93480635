/*
 * Animates the reward chest: stars earned since the last check are banked, then fill the current
 * chest's bar one by one, and a chest whose threshold is met grants its gear item. CheckStars
 * works out the starting progress and starts AnimationsStart. AnimationsStart launches
 * waitForFeedback for each star to update the bar after a delay, and starts OpenChest when a star
 * fills the chest exactly. It then waits until CollectChest moves currItem to the next chest
 * before showing the leftover stars through waitForFeedback2. These coroutines share currStars,
 * currItem and pointsToAdd.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardController : MonoBehaviour
{
    /// <summary>
    /// Set by CheckStars when this object is inactive in the hierarchy, where StartCoroutine cannot
    /// run; Awake then starts the animation once the object wakes.
    /// </summary>
    bool AnimationsStartOnAwake;

    public Image topPart;
    public Sprite[] states;

    /// <summary>
    /// Star totals supplied from outside this class; CheckStars turns their difference into
    /// pointsToAdd and then zeroes both, so the same stars are not counted twice.
    /// </summary>
    public static int previousStars;
    public static int currentStars;
    public GameObject[] stars;
    public GameObject reciverStar;
    public bool collected;
    public Image itemImage;
    public CustomizationManager textureTaker;

    /// <summary>
    /// Stars shown before the current chest opened; pointsToAdd minus this is the number replayed
    /// for the next chest.
    /// </summary>
    private int addedStars;
    public int storyProgress;
    public int currItem;
    public Item[] items;
    public Text starsText;
    public Image starsBar;
    public Button chestButton;
    private int currStars;
    private int pointsToAdd;
    private bool waitingForOpening;
    public HomeStartActionController startActions;

    /// <summary>
    /// One chest reward. itemLocation.x picks the gear row and itemLocation.y the item within it,
    /// in both CustomizationManager.imagenes and DataSaver.equipments. starsReq is the stars needed
    /// for this chest alone, counted on top of earlier chests.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public Vector2 itemLocation;
        public int starsReq;
    }

    private void Awake()
    {
        if(AnimationsStartOnAwake)
            StartCoroutine(AnimationsStart());
    }

    public void CheckStars()
    {
        int totalStarsNeeded = 0;

        for (int i = 0; i < items.Length; i++)
        {
            totalStarsNeeded += items[i].starsReq;
        }

        // When currentStars is lower, nothing is banked and pointsToAdd is not reassigned here.
        if(currentStars >= previousStars)
        {
            pointsToAdd = currentStars - previousStars;
            DataSaver.instance.savedAllStars += pointsToAdd;
        }

        previousStars = 0;
        currentStars = 0;

        int auxScore = 0;

        if (DataSaver.instance.allStars > DataSaver.instance.savedAllStars)
        {
            auxScore = DataSaver.instance.allStars;
        }
        else if(DataSaver.instance.allStars <= DataSaver.instance.savedAllStars)
        {
            auxScore = DataSaver.instance.savedAllStars;
        }

        // Progress is taken from before this batch so the bar can count the new stars up. Example:
        // allStars 10 and savedAllStars 12 after banking 3 give auxScore 12 and storyProgress 9.
        storyProgress = auxScore - pointsToAdd;

        int length = items.Length;
        int auxStars = 0;

        // Thresholds are cumulative and consumed in order. Example: starsReq 5, 5, 10 with
        // progress 11, counting from 0, gives currItem 2 and currStars 1. Past the last threshold
        // the last item stays current, with its bar full.
        for (int i = 0; i < length - 1;  i++)
        {
            if (items[i].starsReq + auxStars <= storyProgress)
            {
                auxStars += items[i].starsReq;
                currItem++;
            }
        }

        currStars = storyProgress - auxStars;

        if (currStars < items[currItem].starsReq)
        {
            starsText.text = currStars + "/" + items[currItem].starsReq;
            starsBar.fillAmount = (float)currStars / items[currItem].starsReq;
        }
        else
        {
            starsText.text = items[currItem].starsReq + "/" + items[currItem].starsReq;
            starsBar.fillAmount = 1;
        }

        if (gameObject.activeInHierarchy)
            StartCoroutine(AnimationsStart());
        else
            AnimationsStartOnAwake = true;
    }

    IEnumerator AnimationsStart()
    {
        if (pointsToAdd > 0)
        {
            yield return new WaitForSeconds(0.5f);

            addedStars = 0;

            for (int i = 0; i < pointsToAdd; i++)
            {
                // A star is shown only while the running count stays within the chest. Example:
                // with currStars 3, starsReq 5 and pointsToAdd 2, star 0 brings the count to 4 and
                // star 1 to 5, which opens the chest.
                if (currStars + (1 + i) <= items[currItem].starsReq)
                {
                    StartCoroutine(waitForFeedback(i));

                    yield return new WaitForSeconds(i / 4f);

                    stars[i].SetActive(true);

                    addedStars++;

                    if (currStars + 1 + i == items[currItem].starsReq)
                    {
                        StartCoroutine(OpenChest());

                        yield return new WaitForSeconds(5);

                        // In this branch the sum equals starsReq, so currStars becomes 0 for the
                        // next chest.
                        currStars = (currStars + 1 + i) - items[currItem].starsReq;

                        int openedItem = currItem;

                        // Blocks until CollectChest moves currItem to the next chest.
                        while (openedItem == currItem)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        starsText.text = 0 + "/" + items[currItem].starsReq;
                        starsBar.fillAmount = 0f / items[currItem].starsReq;

                        // The remaining stars go to the new chest, with the star objects shifted
                        // one index along; i advances with each one, so the outer loop counts them
                        // as used.
                        for (int j = 0; j < pointsToAdd - addedStars; j++)
                        {
                            StartCoroutine(waitForFeedback2(j));

                            yield return new WaitForSeconds(i / 4f);
                            
                            stars[j + 1].SetActive(true);

                            i++;
                        }
                    }
                }
                else
                {
                    GetComponent<Animation>().Play("ChestBg");

                    startActions.NextPhase();
                    break;
                }
            }
            
        }
        else
        {
            GetComponent<Animation>().Play("ChestBg");

            startActions.NextPhase();
        }
    }

    IEnumerator OpenChest()
    {
        yield return new WaitForSeconds(2.5f);

        // Shows the won item, marks it owned (code 1) in the equipment table and saves before the
        // unlock sound and animation play.
        itemImage.sprite = textureTaker.imagenes[(int)items[currItem].itemLocation.x].imagen[(int)items[currItem].itemLocation.y];
        DataSaver.instance.equipments[(int)items[currItem].itemLocation.x][(int)items[currItem].itemLocation.y] = 1;
        DataSaver.instance.SaveData();

        GetComponent<AudioSource>().Play();

        GetComponent<Animation>().Play("ChestUnlock");

        if (FacebookManager.Instance.IsUserLogged())
        {
            DataBaseManager.Instance.UpdateUserEquipment();
        }
    }

    public void CollectChest()
    {
        // Recounts thresholds from zero using the progress after the batch, so currItem lands on
        // the next chest and releases the wait in AnimationsStart.
        currItem = 0;

        int length = items.Length;
        int auxStars = 0;

        for (int i = 0; i < length - 1; i++)
        {
            if (items[i].starsReq + auxStars <= storyProgress + pointsToAdd)
            {
                auxStars += items[i].starsReq;
                currItem++;
            }
        }

        starsText.text = 0 + "/" + items[currItem].starsReq;
        starsBar.fillAmount = 0f / items[currItem].starsReq;

        GetComponent<Animation>().Play("ChestCollect");
        
        StartCoroutine(WaitForCollect());
    }

    IEnumerator WaitForCollect()
    {
        yield return new WaitForSeconds(1);
        startActions.NextPhase();
    }

    /// <summary>
    /// The bar and text for star i update 2 s plus i/4 s after launch. On the last star NextPhase
    /// is called here, unless that star filled the chest; in that case WaitForCollect calls it
    /// after collection.
    /// </summary>
    IEnumerator waitForFeedback(int i)
    {
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(i / 4f);
        reciverStar.GetComponent<Animation>().Play();

        StartCoroutine(DisableEm(i));


        starsText.text = (currStars + 1 + i) + "/" + items[currItem].starsReq;
        starsBar.fillAmount = ((float)currStars + 1 + i) / items[currItem].starsReq;

        if (i == pointsToAdd - 1)
        {
            GetComponent<Animation>().Play("ChestBg");
            if (currStars + 1 + i != items[currItem].starsReq)
             startActions.NextPhase();
        }
    }

    /// <summary>
    /// Works like waitForFeedback for stars that come after an opened chest. currStars is 0 by
    /// then, so the count shows i+1, and the star index is offset by one.
    /// </summary>
    IEnumerator waitForFeedback2(int i)
    {
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(i / 4f);
        reciverStar.GetComponent<Animation>().Play();

        StartCoroutine(DisableEm(i + 1));

        starsText.text = (currStars + 1 + i) + "/" + items[currItem].starsReq;
        starsBar.fillAmount = ((float)currStars + 1 + i) / items[currItem].starsReq;

        Debug.Log(i + " " + pointsToAdd);

        if (i == pointsToAdd - 1)
        {
            GetComponent<Animation>().Play("ChestBg");
            startActions.NextPhase();
        }
    }

    /// <summary>
    /// Stops particle emission first and hides the star half a second later.
    /// </summary>
    IEnumerator DisableEm(int childIndex)
    {
        stars[childIndex].GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(0.5f);
        stars[childIndex].SetActive(false);
    }

    public void SwitchSprite(int state)
    {
        topPart.sprite = states[state];
    }

}
