/*
 * Initializes each mission in array order, one per frame, waiting for the frame's end between
 * them.
 */
using UnityEngine;
using System.Collections;

public class MissionInitializer : MonoBehaviour {

	public SingleMissionScript[] missions;

	public void InitializeAll () {
		StartCoroutine (InitializeMissions ());
	}

	public IEnumerator InitializeMissions(){
		for(int i =0; i < missions.Length; i ++){
			missions[i].InitializeMission();
			yield return new WaitForEndOfFrame();
		}
	}
}
