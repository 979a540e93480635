/*
 * Picks one game from a downloaded JSON list, then downloads one of its images and shows that
 * image with the game's name on a panel. Start hides the panel and launches Load_CrossPromotion.
 * That coroutine fetches the list from the database asset's URL and passes it to ParseJSON_ToGame.
 * It then hands the chosen game and a random image to DisplayCrossPromotion. The panel becomes
 * visible only at the end of that last coroutine, so a failed list download or parse leaves it
 * hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Field names must match the JSON keys, since JsonUtility fills public fields by name.
/// </summary>
[Serializable]
public class CrossPromotion_Game
{
    public int id;
    public string name;
    public string playStoreID;
    public string appStoreID;
    public string price;
    public int percentage;
    public bool featured;
    public CrossPromotion_Image[] images;
}
public class CrossPromotion : MonoBehaviour
{
    [Header("Do not change:")]
    [Header("")]

    [Header("Frame")]
    public CrossPromotion_Database crossPromotion_Database;
    public GameObject Panel_CrossPromotion;
    public Image Image_Background;
    public Text Text_Corner;
    public Text gameName;
    public Image Image_Tag;
    public Image Image_Frame;

    public int percentageQty;
    public bool isNewGame;

    string global_playStoreID = string.Empty;
    string global_appStoreID = string.Empty;
    string game_referer = string.Empty;
    public bool CrossPromotion_Finished = false;

    void Start()
    {
        CloseCrossPromotion();
        StartCoroutine(Load_CrossPromotion());
    }

    public IEnumerator Load_CrossPromotion()
    {
        Debug.Log("Initilize Cross Promotion...");
        WWW wwwJSON = new WWW(crossPromotion_Database.jsonRawURL); //Load the json from the url
        yield return wwwJSON;
        if (wwwJSON.error != null)
        {
            Debug.LogWarning("Load json file error: " + wwwJSON.error);
            CrossPromotion_Finished = true;
        }
        else
        {
            string json = wwwJSON.text; //Get the text from WWW
            CrossPromotion_Game game = ParseJSON_ToGame(json); //Parse the JSON from a text to game instance

            if (game == null)
            {
                Debug.LogWarning("JSON Parsing returned null");
                CrossPromotion_Finished = true;
            }
            else
            {
                // Overwrites the percentage that ParseJSON_ToGame stored from the newest entry
                // with the chosen game's own value.
                percentageQty = game.percentage;
                crossPromotion_Database.percentage = percentageQty;

                Debug.Log("Parsed game id: " + game.id);
                global_appStoreID = game.appStoreID;
                global_playStoreID = game.playStoreID;
                game_referer = crossPromotion_Database.gameReferer;
                CrossPromotion_Image _image = GetRandomImage(game.images);
                StartCoroutine(DisplayCrossPromotion(game, _image));
            }
        }
    }

    /// <summary>
    /// Treats the last array entry as the newest game and picks it when a roll of 0 to 99 falls
    /// below its percentage; otherwise it picks among the other entries. Example: with percentage
    /// 30, a roll of 42 gives an older game and a roll of 12 gives the newest. The loop rerolls
    /// while the pick has the database's gameID, unless the list has only one entry.
    /// </summary>
    CrossPromotion_Game ParseJSON_ToGame(string json)
    {
        CrossPromotion_Games games = JsonUtility.FromJson<CrossPromotion_Games>(json);
        if (games.games != null)
        {
            CrossPromotion_Game game = new CrossPromotion_Game();

            do
            {
                percentageQty = games.games[games.games.Length - 1].percentage;
                crossPromotion_Database.percentage = percentageQty;
                var randomPQ = UnityEngine.Random.Range(0, 100);
                Debug.Log(percentageQty + "% = " + randomPQ + "%");
                if (randomPQ < percentageQty)
                {
                    Debug.Log("Random % equals set % get newest game");
                    isNewGame = true;
                    game = games.games[games.games.Length - 1];
                }
                else
                {
                    Debug.Log("Random % is not equal set % get random older game");
                    isNewGame = false;
                    // The integer Range excludes its upper bound, so the last entry is never
                    // chosen here; with one entry this yields index 0.
                    int _random = UnityEngine.Random.Range(0, games.games.Length - 1);
                    game = games.games[_random];
                }
            } while (crossPromotion_Database.gameID == game.id && games.games.Length > 1);

            return game;
        }
        else
        {
            Debug.LogWarning("Cannot serialize json to object");
            return null;
        }
    }

    /// <summary>
    /// Any index from 0 to Length-1 can come up, so at least one image is needed.
    /// </summary>
    private CrossPromotion_Image GetRandomImage(CrossPromotion_Image[] images)
    {
        return images[UnityEngine.Random.Range(0, images.Length)];
    }

    IEnumerator DisplayCrossPromotion(CrossPromotion_Game game, CrossPromotion_Image image)
    {
        string image_url = image.url;
        string name = game.name;

        WWW imageRequest = new WWW(image_url);
        yield return imageRequest;
        // A failed image load keeps the current background sprite but still shows the panel with
        // the name.
        if (imageRequest.error != null)
        {
            Debug.LogWarning("Cannot load image: " + imageRequest.error);
        }
        else
        {
            Texture2D texture = imageRequest.texture;
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Image_Background.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.0f, 0.0f));
        }

        gameName.text = name;

        Panel_CrossPromotion.SetActive(true);
    }

    public void OpenPlatformStore()
    {
    }


    public void CloseCrossPromotion()
    {
        CrossPromotion_Finished = true;
        Panel_CrossPromotion.SetActive(false);
    }

    /// <summary>
    /// Expects one leading character followed by six hex digits; for "#FF8000" the pairs FF, 80 and
    /// 00 give red 255, green 128 and blue 0, with alpha fixed at 255.
    /// </summary>
    public Color HexColor_Parser(string hex)
    {
        // Remove the hash(#) fro string
        hex = hex.Substring(1);
        var red = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        var green = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        var blue = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(red, green, blue, 255);
    }
}
