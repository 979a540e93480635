/*
 * Builds a steel wall of boxes in GoalSpot mode and hides the goalkeeper in GoalSpot and Palo
 * modes. Two random cells, each a column from 0–7 and a row from 0–2, are picked as gaps. InstaAll
 * spawns three rows of Boxes boxes as children, destroying the boxes at the gap cells. ResetWall
 * stops any build in progress, clears the children, rerolls the gaps and rebuilds.
 */
using UnityEngine;
using System.Collections;

public class GoalSpotMode : MonoBehaviour {

	public int Boxes;
	public int heightCounter;
	public Vector3[] positions;

	public Material SteelMaterial;
	public GameObject prefab;

	public int toDestroyA;
	public int toDestroyLineaA;

	public int toDestroyB;
	public int toDestroyLineaB;

	public GameObject goalKeeper;

	Coroutine wallRoutine;

	/// <summary>
	/// If both gap picks land on the same cell, only one gap appears. If a column pick is at or
	/// above Boxes, that gap removes no box.
	/// </summary>
	void Start () {
		toDestroyA = Random.Range (0,8);
		toDestroyLineaA = Random.Range(0,3);

		toDestroyB = Random.Range (0,8);
		toDestroyLineaB = Random.Range(0,3);

		if (LevelManager.LevelGameMode == LevelManager.GameMode.GoalSpot) {
			wallRoutine = StartCoroutine (InstaAll ());
			goalKeeper.SetActive (false);
		}
		if (LevelManager.LevelGameMode == LevelManager.GameMode.Palo) {
			goalKeeper.SetActive (false);
		}
	}

	public void ResetWall(){
		// Stopping the old coroutine first keeps a half-built wall from continuing to add rows
		// after the rebuild starts.
		if (wallRoutine != null) {
			StopCoroutine (wallRoutine);
		}

		foreach (Transform child in transform) {
			GameObject.Destroy(child.gameObject);
		}

		toDestroyA = Random.Range (0,8);
		toDestroyLineaA = Random.Range(0,3);

		toDestroyB = Random.Range (0,8);
		toDestroyLineaB = Random.Range(0,3);

		if (LevelManager.LevelGameMode == LevelManager.GameMode.GoalSpot) {
			wallRoutine = StartCoroutine (InstaAll ());
		}

		heightCounter = 0;
	}

	IEnumerator InstaAll(){
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < Boxes; j++) {
				// Boxes are spaced 0.8 apart and centred on the spawner by integer division. With
				// Boxes 8, columns 0–7 sit at offsets −3.2 to 2.4. Rows sit at heights 0.4, 1.2
				// and 2.0.
				GameObject box = Instantiate(prefab, new Vector3(transform.position.x + (j - Boxes/2) * 0.8f,0.4f + 0.8f * i, transform.position.z), Quaternion.identity);
				box.transform.localScale = new Vector3 (0.8f,0.8f,0.2f);
				box.GetComponent<Rigidbody>().mass = 99999;
				box.GetComponent<BoxScript> ().GroundObject = true;
				box.GetComponent<MeshRenderer> ().material = SteelMaterial;
				box.tag = "Net";

				box.transform.SetParent (gameObject.transform);


				if(i == toDestroyLineaA && j == toDestroyA){
					// Destroy is deferred to the end of the frame, so the GetComponent call below
					// still finds the box's Rigidbody in this iteration.
					GameObject.Destroy(box);
				}

				if(i == toDestroyLineaB && j == toDestroyB){
					GameObject.Destroy(box);
				}
		
				Destroy(box.GetComponent<Rigidbody>());
			}
			// Rows appear 0.2 s apart rather than all at once.
			yield return new WaitForSeconds (0.2f);
		}
	}
}
