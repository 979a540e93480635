/*
 * Loads a level asset from Resources by number and opens the level-details window with it.
 * SendData hands the asset and the level number to the DebugLevel on the LevelData object, and
 * only then shows LevelDetails and asks it to refresh. SendReseetData just shows the reset-lives
 * panel.
 */
using UnityEngine;

public class LevelSystem : MonoBehaviour {

	public enum GameLimit { maxShots, timer }

	public enum ScoreType { Goals, Points }

	public enum GameMode { normal, goalSpot, palo, circles, diana, boxTakeDown, challenge, tournament, dianaMobile }

	public class Level : ScriptableObject {
		public GameMode selectedGameMode;
		public GameLimit gameLimit;
		public ScoreType scoreType;
		public int maxShots;
		public int star1Req;
		public int star2Req;
		public int star3Req;
		public int bronzeReward;
		public int silverReward;
		public int goldReward;
		public int cost;
		public int GKLevel;
		public bool wall;
		public int checkPointNumber;
	}

	public LevelDetails levelDetails;

	// Past the map's last level there are no details to open.
	public void SendData (int level) {
		// Assets must be named Level1, Level2 and so on under Resources/Levels.
		Level data = Resources.Load<Level> ("Levels/Level" + level);
		if (data == null)
			return;
		DebugLevel debugLevel = GameObject.Find ("LevelData").GetComponent<DebugLevel> ();
		debugLevel.debugLevelData = data;
		debugLevel.GetDebugLevelData ().LevelInt = level;

		levelDetails.gameObject.SetActive (true);
		levelDetails.ReciveUpdateData ();
	}

	public void SendReseetData (int level) {
		levelDetails.ResetLives.SetActive (true);
	}
}
