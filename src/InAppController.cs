/*
 * A MonoBehaviour whose Start method is empty, so it adds no behaviour.
 */
using UnityEngine;

public class InAppController : MonoBehaviour {

	void Start () {
		
	}
}
