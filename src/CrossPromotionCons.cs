/*
 * Downloads the constants JSON named by the shared database asset and copies the first featured
 * entry's featValue into ftLocalValue and the database's percentage. Start launches the download,
 * and on a network error nothing is written.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CrossPromotion_Constants
{
    public int featValue;
}
[System.Serializable]
public class CrossPromotion_Feature
{
    public CrossPromotion_Constants[] featured;
}
public class CrossPromotionCons : MonoBehaviour
{
    [Header("")]
    [Header("Frame")]
    [Header("Do not change:")]
    public CrossPromotion_Database crossPromotion_Database;

    public int ftLocalValue;

    void Start()
    {
        StartCoroutine(Load_CrossPromotion());

    }

    public IEnumerator Load_CrossPromotion()
    {
        Debug.Log("Initilize Cross Promotion...");
        WWW wwwJSON = new WWW(crossPromotion_Database.jsonConstantsRawURL); //Load the json from the url
        yield return wwwJSON;
        if (wwwJSON.error != null)
        {
            Debug.LogWarning("Load json file error: " + wwwJSON.error);
        }
        else
        {
            string json = wwwJSON.text; //Get the text from WWW
            ParseJSON_Values(json); //Parse the JSON from a text to constants instance
        }
    }

    /// <summary>
    /// JsonUtility leaves featured null when the key is absent, and the array must hold at least
    /// one entry because only index 0 is read. Load_CrossPromotion ignores the returned entry.
    /// </summary>
    CrossPromotion_Constants ParseJSON_Values(string json)
    {
        CrossPromotion_Feature features = JsonUtility.FromJson<CrossPromotion_Feature>(json);

        if (features.featured != null)
        {
            CrossPromotion_Constants feat = features.featured[0];

            ftLocalValue = feat.featValue;
            // CrossPromotion also writes this field, so whichever download finishes last sets the
            // value.
            crossPromotion_Database.percentage = ftLocalValue;

            return feat;
        }
        else
        {
            Debug.LogWarning("Cannot serialize json to object");
            return null;
        }
    }
}
