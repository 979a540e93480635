/*
 * Runs the end-of-level window. It fills a progress bar toward the level's goal count, lights up
 * to three stars, and opens matching chests whose coins fly into a running total. It then pays
 * that total into DataSaver before going home or replaying. The float totalRecivedCoins is the
 * shared state: Collect and Duplicate raise it, UpdateTexts shows it, and FinalCollect drains it.
 * OpenWindow starts the bar animation. LoadNextScene ends the screen through PrepareToLoad and
 * FinalCollect, and the last coin flight of FinalCollect triggers EndAnimations and the scene
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AfterGameScript : MonoBehaviour
{

    public Text levelIntText;
    public Text totalCoinsAmountText;
    public Text livesCostText;

    public Image[] chest;
    public Image[] star;
    public Image[] toLockButtons;
    public Image finalCoin;
    public Image buttonHeart;
    public Image barFiller;

    public Transform topBarCoin;
    public Transform topBarHeart;

    public Sprite starOn;
    public Sprite chestOn;

    /// <summary>
    /// Running coin total for this screen; it can be fractional because chest coins arrive in
    /// shares of a tenth.
    /// </summary>
    public float totalRecivedCoins;

    public LevelManager lvlManager;
    public RouletteScript ruleta;

    public GameObject[] finalButtons;

    public CoinToTarget thePrefab;
    public Animation topBar;
    public GameObject loadingScreen;
    /// <summary>
    /// Seconds of counted bar filling in AfterLevel; the pauses for star and chest effects are not
    /// added to it.
    /// </summary>
    public float animationTime;

    //NoStar Level
    public Image banda;
    public Image copa;
    public Image corona;
    public Image fondo;

    public Sprite bandaGris;
    public Sprite copaGris;
    public Sprite coronaGris;
    public Sprite fondoGris;
    public Sprite coinSprite;
    public Sprite heartSprite;
    public Text levelCompletedText;

    public AudioSource[] sources;
    public AudioClip coinSound;
    public AudioClip heartSound;

    public Camera gameCamera;

    void Start()
    {
        levelIntText.text = LevelManager.LevelInt.ToString();
        livesCostText.text = lvlManager.cost.ToString();
        totalCoinsAmountText.text = totalRecivedCoins.ToString();

        // Turning off raycast targeting makes these images ignore clicks.
        for (int i = 0; i < toLockButtons.Length; i++)
        {
            toLockButtons[i].raycastTarget = false;
        }
        // A trophyInt of 0 gives the failed layout, and BeLost takes the heart cost at once.
        if (lvlManager.trophyInt == 0)
        {
            BeLost();
        }

    }

    public void OpenWindow()
    {
        GetComponent<Animation>().Play();
        StartCoroutine(AfterLevel());
        // The game camera is switched off 0.3 s after the opening animation starts.
        StartCoroutine(DisableCam());
    }

    IEnumerator DisableCam()
    {
        yield return new WaitForSeconds(0.3f);
        gameCamera.enabled = false;
    }

    void BeLost()
    {
        levelCompletedText.text = "Level Failed";

        banda.sprite = bandaGris;
        copa.sprite = copaGris;
        fondo.sprite = fondoGris;
        corona.sprite = coronaGris;

        DataSaver.instance.hearts -= lvlManager.cost;
    }

    IEnumerator AfterLevel()
    {
        //total goals antiguamente
        float currentPoints = LevelManager.totalGoals;
        int currStar = 0;
        float currBarFillPoints = 0;
        GetComponent<AudioSource>().Play();

        float t = 0;
        // step spreads the goal count over animationTime, so the points reach totalGoals once t
        // reaches animationTime; e.g. 300 goals over 3 s gives 100 points per second.
        float step = currentPoints / animationTime;
        float[] reqPoints =
        {
            lvlManager.Req1,
            lvlManager.Req2,
            lvlManager.Req3
        };

        int[] coinsRews =
        {
            lvlManager.Rew1,
            lvlManager.Rew2,
            lvlManager.Rew3,
        };

        while (t < animationTime)
        {
            t += Time.deltaTime;
            currBarFillPoints += step * Time.deltaTime;

            //Star 1
            if (currStar == 0)
            {
                // The bar has segments: 0 to 0.19 up to the first requirement, 0.19 to 0.5 up to
                // the second, 0.5 to 0.81 up to the third, and the rest after the third star.
                barFiller.fillAmount = currBarFillPoints / reqPoints[currStar] * 0.19f;
            }
            //Star 2
            else if (currStar == 1)
            {
                // Example: with Req1 100, Req2 200 and 150 points, the fill is 0.19 + (50 / 100) *
                // 0.31 = 0.345.
                barFiller.fillAmount = 0.19f + ((currBarFillPoints - reqPoints[currStar - 1]) / (reqPoints[currStar] - reqPoints[currStar - 1])) * 0.31f;
            }
            //Star 3
            else if (currStar == 2)
            {
                barFiller.fillAmount = 0.5f + ((currBarFillPoints - reqPoints[currStar - 1]) / (reqPoints[currStar] - reqPoints[currStar - 1])) * 0.31f;
            }

            // At most one star is gained per frame, and the waits below pause the loop without
            // adding to t, so star effects make the animation longer.
            if (currBarFillPoints >= reqPoints[currStar])
            {
                //Achieve Star
                star[currStar].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(0.1f);
                star[currStar].color = Color.white;
                star[currStar].sprite = starOn;
                yield return new WaitForSeconds(0.1f);
                chest[currStar].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(0.1f);

                //Open Chest
                chest[currStar].sprite = chestOn;

                //Current Chest Opened
                StartCoroutine(Collect(currStar, coinsRews[currStar]));

                // Collect runs on its own, so this chest's coins keep flying while the bar resumes
                // after this pause.
                yield return new WaitForSeconds(0.6f);

                currStar++;
            }

            // This test follows the increment, so the loop ends before reqPoints[3] would be read.
            if (currStar == 3)
            {
                while (barFiller.fillAmount < 1)
                {
                    // The fill rises 0.5 per second, so the last 0.19 after 0.81 takes about 0.38
                    // s.
                    barFiller.fillAmount += 0.5f * Time.deltaTime;
                    yield return null;
                }
                ruleta.GetComponent<Animation>().Play();
                // Starts the roulette's Spinning with a random value from 30 to 60 and 3, then
                // forces the outer loop to end.
                StartCoroutine(ruleta.GetComponent<RouletteScript>().Spinning(Random.Range(30f, 60f), 3));
                t = animationTime;
            }
            yield return null;
        }

        GetComponent<AudioSource>().Stop();

        totalCoinsAmountText.text = totalRecivedCoins.ToString();
        // The final buttons are placed only when fewer than three stars were reached; with three
        // stars, this block places none.
        if (currStar != 3)
        {

            // trophyInt 0 shows buttons 0 and 1 at x -100 and 100, 1 or 2 shows buttons 1 and 2,
            // and 3 centres button 2. Button 3 is hidden in each case.
            if (lvlManager.trophyInt == 0)
            {
                finalButtons[0].SetActive(true);
                finalButtons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 85);

                finalButtons[1].SetActive(true);
                finalButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 85);
                finalButtons[3].SetActive(false);
            }
            if (lvlManager.trophyInt == 1 || lvlManager.trophyInt == 2)
            {
                finalButtons[1].SetActive(true);
                finalButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 85);

                finalButtons[2].SetActive(true);
                finalButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 85);
                finalButtons[3].SetActive(false);
            }
            if (lvlManager.trophyInt == 3)
            {
                finalButtons[2].SetActive(true);
                finalButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 85);
                finalButtons[3].SetActive(false);
            }
            if (totalRecivedCoins > 0)
            {
                finalButtons[3].SetActive(false);
            }
        }
        yield return null;
    }


    IEnumerator ClickButton(int buttonInt)
    {
        yield return null;
    }

    IEnumerator Collect(int chestNumber, float rewAmount)
    {
        // Each chest pays in ten equal shares; e.g. a reward of 25 gives 2.5 per coin.
        float rewPerCoin = rewAmount / 10;
        sources[0].clip = coinSound;
        sources[0].clip = coinSound;

        // Coins spawn 0.05 s apart and alternate between the first two audio sources. Their
        // callbacks, set after the wait, add one share to the total and refresh the text.
        for (int i = 0; i < 10; i++)
        {
            CoinToTarget coin = Instantiate(thePrefab, chest[chestNumber].transform.parent.parent);
            coin.transform.position = chest[chestNumber].transform.position + new Vector3(0, 0.5f, 0);

            coin.Target = finalCoin.transform;
            coin.GetComponent<RectTransform>().sizeDelta = finalCoin.GetComponent<RectTransform>().sizeDelta * 0.5f;
            coin.GetComponent<Image>().sprite = coinSprite;
            coin.rewType = CoinToTarget.RewardType.Coin;
            coin.Source = chest[chestNumber].transform;
            coin.addMainValue = false;
            coin.ExplosionRange = 0.7f;
            coin.explosionSpeed = 6f;
            coin.speed = 250f;
            coin.scaleToTargetSpeed = 0.035f;
            coin.PointsToGive = rewPerCoin;
            coin.audioSource = sources[i % 2];
            yield return new WaitForSeconds(0.05f);
            coin.addValue = () => {
                totalRecivedCoins += rewPerCoin;
            };
            coin.updateText = () =>
            {
                UpdateTexts();
            };
        }
    }

    void UpdateTexts()
    {
        
        // The total is rounded for display because shares can leave it fractional, e.g. 7.5 after
        // three shares of 2.5.
        totalCoinsAmountText.text = Mathf.RoundToInt(totalRecivedCoins).ToString();
    }

    /// <summary>
    /// Moves the screen's coins into DataSaver over 11 flights. For example, with 30 coins, ten
    /// flights of 3 empty the total. The eleventh flight then pays what is left, if anything, and
    /// carries the EndAnimations and scene-load callbacks.
    /// </summary>
    IEnumerator FinalCollect(float rewAmount, bool home)
    {
        if (rewAmount > 0)
        {
            sources[0].clip = coinSound;
            sources[0].clip = coinSound;

            // Example: a total of 25 gives shares of 2.5. Each of the first ten flights pays
            // RoundToInt(2.5), which rounds to the even 2, so 20 is paid and 5 is left for the
            // eleventh flight.
            float rewPerCoin = rewAmount / 10;

            for (int i = 0; i < 11; i++)
            {
                CoinToTarget coin = Instantiate(thePrefab, finalCoin.transform.parent.parent);
                coin.transform.position = finalCoin.transform.position;

                coin.Target = topBarCoin;
                coin.GetComponent<Image>().sprite = coinSprite;
                coin.rewType = CoinToTarget.RewardType.Coin;
                coin.Source = finalCoin.transform;
                coin.addMainValue = false;
                coin.ExplosionRange = 0.7f;
                coin.explosionSpeed = 6f;
                coin.speed = 250f;
                coin.scaleToTargetSpeed = 0.035f;
                coin.PointsToGive = rewPerCoin;
                coin.audioSource = sources[i % 2];
                yield return new WaitForSeconds(0.05f);

                Debug.Log("GotHere");
                // A full share is paid only on the first ten flights, and only while the total
                // still covers one share.
                if (totalRecivedCoins >= rewPerCoin && i < 10)
                {
                    coin.addValue = () =>
                    {
                        DataSaver.instance.coins += Mathf.RoundToInt(rewPerCoin);
                    };
                    coin.updateText = () =>
                    {
                        TopBarControl.UpdateTopBar();
                    };
                    coin.audioSource = sources[0];
                    // The same rounded amount that the callback adds is taken off here, so
                    // DataSaver and the screen total move together.
                    totalRecivedCoins -= Mathf.RoundToInt(rewPerCoin);
                }
                else
                {
                    Debug.Log("GotHereE");
                    // A remainder smaller than one share, or all that is left at the eleventh
                    // flight, is paid whole in this flight, and the total drops to 0.
                    if (totalRecivedCoins != 0)
                    {
                        Debug.Log("GotHereE");
                        // The remainder is kept in a local because totalRecivedCoins is zeroed
                        // before the coin calls back.
                        int remainder = Mathf.RoundToInt(totalRecivedCoins);
                        coin.addValue = () =>
                        {
                            DataSaver.instance.coins += remainder;
                        };
                        coin.updateText = () =>
                        {
                            TopBarControl.UpdateTopBar();
                        };
                        totalRecivedCoins -= totalRecivedCoins;
                        // On the eleventh flight, the callbacks set just above are replaced by
                        // ones that still pay the remainder, so it is added once, and that also
                        // end the screen.
                        if (i == 10)
                        {
                            if (home)
                            {
                                coin.addValue = () =>
                                {
                                    DataSaver.instance.coins += remainder;
                                    EndAnimations();
                                };
                                coin.updateText = () =>
                                {
                                    lvlManager.LoadHome();
                                };
                            }
                            else
                            {
                                coin.addValue = () =>
                                {
                                    DataSaver.instance.coins += remainder;
                                    EndAnimations();
                                };
                                coin.updateText = () =>
                                {
                                    lvlManager.ReloadLevel(true);
                                };
                            }
                        }
                    }
                    else if (i == 10)
                    {
                        // With nothing left at the eleventh flight, that coin carries only the
                        // closing callbacks; earlier flights that found 0 carry none.
                        Debug.Log("GotHere2");

                        if (home)
                        {
                            coin.addValue = () =>
                            {
                                EndAnimations();
                            };
                            coin.updateText = () =>
                            {
                                lvlManager.LoadHome();
                            };
                        }
                        else
                        {
                            coin.addValue = () =>
                            {
                                EndAnimations();
                            };
                            coin.updateText = () =>
                            {
                                lvlManager.ReloadLevel(true);
                            };
                        }
                    }
                }
                // The total is refreshed after every flight, so it shrinks on screen.
                UpdateTexts();
            }
        }
        else
        {
            // With no coins there are no flights, and the window closes and the scene changes at
            // once.
            if (home)
            {
                EndAnimations();
                lvlManager.LoadHome();
            }
            else
            {
                EndAnimations();
                lvlManager.ReloadLevel(true);
            }
        }
    }

    public void LoadNextScene(bool home)
    {
        // home true pays out and loads home; false first flies the replay hearts and then reloads
        // the level.
        StartCoroutine(PrepareToLoad(home));
    }

    IEnumerator PrepareToLoad(bool home)
    {
        // Only a replay charges hearts; going home goes straight to the payout.
        if (!home)
        {
            sources[0].clip = heartSound;
            sources[1].clip = heartSound;
            // The loop bound is copied because each heart's addValue lowers lvlManager.cost while
            // this loop is still running.
            int startCost = lvlManager.cost;

            for (int i = 0; i < startCost; i++)
            {
                // Each heart is taken from DataSaver as it leaves the top bar, but the cost label
                // counts down only when that heart calls back.
                DataSaver.instance.hearts -= 1f;
                TopBarControl.UpdateTopBar();
                CoinToTarget heart = Instantiate(thePrefab, topBarHeart.parent);
                heart.GetComponent<Image>().sprite = heartSprite;
                heart.transform.position = topBarHeart.position;
                heart.Target = buttonHeart.transform;
                heart.audioSource = sources[i % 2];
                heart.rewType = CoinToTarget.RewardType.Heart;
                heart.Source = topBarHeart;
                heart.addMainValue = false;
                heart.ExplosionRange = 0;
                heart.explosionSpeed = 5f;
                heart.ExplosionDuration = 0;
                heart.speed = 50;
                heart.scaleToTargetSpeed = 0.01f;
                heart.doFinalAnim = false;
                heart.addValue = () => {
                    lvlManager.cost--;
                };
                heart.updateText = () =>
                {
                    livesCostText.text = lvlManager.cost.ToString();
                };
                yield return new WaitForSeconds(0.2f);
            }
            yield return new WaitForSeconds(0.9f);
        }
        // Energy is set from the heart counts cast to int.
        DataSaver.instance.energy.SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);

        HideButtons();

        // The payout gets the current total, including any doubling already applied.
        StartCoroutine(FinalCollect(totalRecivedCoins, home));
    }

    void HideButtons()
    {

    }

    void EndAnimations()
    {
        // FinalCollect calls this just before loading the next scene.
        loadingScreen.SetActive(true);
        topBar.Play("TopBarMenuOut");
        GetComponent<Animation>().Play("AfterGameOut");
    }

    public void DoCollectx2()
    {
        StartCoroutine(Duplicate());
    }

    IEnumerator Duplicate()
    {
        float finalCoins = totalRecivedCoins * 2;
        for (int i = 0; i < 10; i++)
        {
            // Each step adds a twentieth of the doubled total, so ten steps add the original total
            // once; e.g. 40 becomes 80 in steps of 4.
            totalRecivedCoins += finalCoins / 10 / 2;
            UpdateTexts();
            yield return new WaitForSeconds(0.1f);
        }
        // Setting the exact value at the end removes any float drift from the steps.
        totalRecivedCoins = finalCoins;
        // Every final button becomes interactable again, so each one must carry a Button
        // component.
        foreach (GameObject button in finalButtons)
        {
            button.GetComponent<Button>().interactable = true;
        }
    }
}
