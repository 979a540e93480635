/*
 * Restores the map's saved vertical scroll position on Start, keeping x and z; SaveLastPos stores
 * the current y under MapPosition.
 */
using UnityEngine;

public class ScrollMapPosition : MonoBehaviour {

	void Start () {
		if (PlayerPrefs.HasKey ("MapPosition")) {
			transform.localPosition = new Vector3 (transform.localPosition.x, PlayerPrefs.GetFloat ("MapPosition"), transform.localPosition.z);
		}
	}

	public void SaveLastPos () {
		PlayerPrefs.SetFloat ("MapPosition", transform.localPosition.y);
	}
}
