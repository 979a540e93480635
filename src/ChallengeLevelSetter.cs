/*
 * Holds one challenge level's rewards, objectives and phase layouts as inspector-editable data.
 * Awake lowers the rewards for levels the player has already passed. LoadLevel hands this setter
 * to ChallengeLevelSettings and opens the "ChallengeLevel" scene.
 */
using UnityEngine;

public class ChallengeLevelSetter : MonoBehaviour {
	/// <summary>
	/// Enum order sets the integers written to XML, from ARO as 0 to NONE as 6.
	/// </summary>
	public enum REQUIREMENT_TYPE {ARO, DIANA, DIANA_MOVIL, GRID_ANY, GRID_BLUE, GRID_RED, NONE};
	[System.Serializable]
	public class PhaseInfoInspector{
		public Vector3 ballPosition, barrierPosition;
		public bool goalKeeper, wall;
		public bool[] wallBodies;
		public bool hasRequirements;
		public InspectorRequirement[] requirements;	
	}

	[System.Serializable]
	public class InspectorRequirement {
		[SerializeField]
		public REQUIREMENT_TYPE type;
		[SerializeField]
		public Vector3 positionReq;
		[SerializeField]
		public Vector3 rotationReq;
		[SerializeField]
		public float scale;
		[SerializeField]
		public int minDianaPoints;

		public InspectorRequirement () {
			type = REQUIREMENT_TYPE.ARO;
			positionReq = Vector3.zero;
			scale = 1f;
		}
		/// <summary>
		/// Copies every field of other.
		/// </summary>
		public InspectorRequirement(InspectorRequirement other) {
			this.type = other.type;
			this.positionReq = other.positionReq;
			this.scale = other.scale;
			this.rotationReq = other.rotationReq;
			this.minDianaPoints = other.minDianaPoints;
		}
	}

	[System.Serializable]
	public class ObjectiveInspector {
		[SerializeField]
		public Area area;
		[SerializeField]
		public int totalGoals;
		[SerializeField]
		public REQUIREMENT_TYPE[] requirement;
		[SerializeField][Tooltip("ONLY FOR DIANA || DIANA_MOVIL REQS")]
		public int minDianaPoints;

		public override string ToString() {
			// Builds the text that ChallengeDetails shows for each objective row.
			return new Objective(this).ToString();
		}
	}

	public int levelNumber;
	public int numberOfPhases;
	public int goalsNeeded;
	public int diamondsToEarn;
	public int goldToEarn;
	public int heartsToEarn;
	public ObjectiveInspector[] objectives;
	public PhaseInfoInspector[] phases;

	void Awake () {
		// For replayed levels, diamonds and hearts drop to zero and gold uses integer division by
		// ten, so 250 becomes 25 and 5 becomes 0.
		if(levelNumber < DataSaver.instance.challengeProgress) {
			diamondsToEarn = 0;
			goldToEarn /= 10;
			heartsToEarn = 0;
		}
	}

	public void LoadLevel (){
		ChallengeLevelSettings.Instance.SetLevel(this);
		LoadGameplayScene();
	}

	void LoadGameplayScene () {
		FindObjectOfType<LevelLoader>().LoadMyLevel("ChallengeLevel", false);
	}
}
