using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a downloaded cross-promotion banner on the first child. The child is switched on only
/// after the image request completes.
/// </summary>
public class CrossPromoScript : MonoBehaviour
{
    public Button playButton;
    private string gameLink;

    /// <summary>
    /// This is static, so it is shared by every instance and keeps its value across scene loads.
    /// </summary>
    static bool alreadyShown = false;
    public RawImage img;

    public bool portrait = true;
    string linkUrlAndroid = "http://promo-host.example/crosspromotion/googlePlayLink.txt";
    string linkUrliOS = "http://promo-host.example/crosspromotion/IOS_STORE_LINK.txt";
    string urlImgLandscape = "http://promo-host.example/crosspromotion/landscape/CrossPromo.png";
    string urlImgPortrait = "http://promo-host.example/crosspromotion/portrait/CrossPromo.png";

    void Start()
    {
        StartCoroutine(LoadImage());
        StartCoroutine(LoadText());
    }

    IEnumerator LoadImage()
    {
        yield return null;
        WWW imgLink;
        if (portrait)
        {
            imgLink = new WWW(urlImgPortrait);
        }
        else
        {
            imgLink = new WWW(urlImgLandscape);
        }
        yield return imgLink;
        img.texture = imgLink.texture;

        // The banner appears only after the request has finished, never before a texture is
        // assigned.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    IEnumerator LoadText()
    {
        yield return null;
#if UNITY_IOS
        WWW textLink = new WWW(linkUrliOS);
#else
        WWW textLink = new WWW(linkUrlAndroid);
#endif
        yield return textLink;
        gameLink = textLink.text;
    }


    public void OnClickPlay()
    {
        alreadyShown = true;
        // This flag is set before OpenURL sends the player out of the app.
        if (MacroAdsManager.Instance != null)
            MacroAdsManager.Instance.noAdAfterOnPause = true;
        alreadyShown = true;
        Application.OpenURL(gameLink);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void OnClickQuit()
    {
        alreadyShown = true;
        transform.GetChild(0).gameObject.SetActive(false);

    }

}
