/*
 * Half a second after start, shows the broken heart and plays its animation if the saved hearts
 * are zero; ResetBrokenHeart restores the heart once hearts exceed zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class CheckForLives : MonoBehaviour {
    public Sprite BrokenHeart, Heart;
    IEnumerator Start() {
        yield return new WaitForSeconds(0.5f);
        if (DataSaver.instance.hearts == 0) {
            GetComponent<Image>().sprite = BrokenHeart;
            GetComponent<Animation>().Play("LonelyStarAnim");
        }
    }
    public void ResetBrokenHeart() {
        if (DataSaver.instance.hearts > 0) {
            gameObject.GetComponent<Image>().sprite = Heart;
        }
    }
}
