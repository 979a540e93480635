/*
 * Writes a challenge level's layout to an XML file under Application.dataPath/XmlLevels, reading
 * all data from the ChallengeLevelSettings singleton. Save runs CollectLevelData, which fixes the
 * level number, phase count and objective count. It then runs SaveData, which calls CollectData
 * for each phase and CollectObjectiveData for each objective. Those collect calls fill private
 * fields that SaveData reads right after, so a collect call must come before each element is
 * written. FillPhase reuses CollectData to build one PhaseInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;

public class ChallengeLevelDataSaver : MonoBehaviour {
	public int levelNumber;
	public int numberOfPhases;
	public int objectives;
	public bool overwriteLevel;
	Vector3 ballPosition, barrierPosition;
	GameObject[] requirements;
	List<ILevelRequirement> phaseRequirements;
	int objectiveGoals, minDianaPoints;
	Area objectiveArea;
	List<ChallengeLevelSetter.REQUIREMENT_TYPE> objectiveReqs;

	public Transform ball, barrier;
	public int goalsNeeded;
	public bool _hasGK;
	public bool _hasWall;
	public bool[] wallBodies;
	void Start () {
		levelNumber = ChallengeLevelSettings.Instance.levelNumber;
	}

	/// <summary>
	/// Only the goalkeeper, wall flags and wall bodies come from the collected phase data; both
	/// positions come from the ball and barrier transforms.
	/// </summary>
	public void FillPhase (out ChallengeLevelSettings.PhaseInfo phase, int number) {
		CollectData (number);

		phase = new ChallengeLevelSettings.PhaseInfo ();
		phase.barrierPosition = barrier.position;
		phase.ballPosition = ball.position;
		phase.goalKeeper = _hasGK;
		phase.wall = _hasWall;
		phase.wallBodies = wallBodies;
	}

	[ContextMenu("Save Level")]
	void SaveLevel () {
		Save (overwriteLevel);
	}

	public void Save (bool overwrite) {
		
		CollectLevelData (overwrite);
		SaveData ();
	}

	/// <summary>
	/// When overwrite is false, overwriteLevel is cleared. Unless overwriteLevel is set, the number
	/// is increased until no file of that name exists. Example: with Level3Data.xml and
	/// Level4Data.xml present, levelNumber 3 becomes 5.
	/// </summary>
	void CollectLevelData (bool overwrite = false) {
		if (!overwrite) {
			overwriteLevel = overwrite;
		}
		numberOfPhases = ChallengeLevelSettings.Instance.numberOfPhases;
		goalsNeeded = ChallengeLevelSettings.Instance.goalsNeeded;

		objectives = ChallengeLevelSettings.Instance.GetTotalObjectives ();

		string file = Application.dataPath + "/XmlLevels/Level" + levelNumber + "Data.xml";
		while (File.Exists (file) && !overwriteLevel) {
			levelNumber++;
			file = Application.dataPath + "/XmlLevels/Level" + levelNumber + "Data.xml";
		}
		
	}

	void CollectData (int phase = 0) {

		ballPosition = ChallengeLevelSettings.Instance.GetBallPosition (phase);
		barrierPosition = ChallengeLevelSettings.Instance.GetBarrierPosition (phase);
		_hasGK = ChallengeLevelSettings.Instance.GetGoalKeeper (phase); 
		_hasWall = ChallengeLevelSettings.Instance.HasWall (phase);
		// wallBodies is only refreshed for phases with a wall; SaveData only reads it in that case
		// too.
		if (_hasWall) {
			ChallengeLevelSettings.Instance.GetWallBodies (out wallBodies, phase);
		}
		ChallengeLevelSettings.Instance.GetPhaseRequirements (phase, out phaseRequirements);
	}
	
	public void WriteXMLData (string data, string filename) {
		// Creates the folder if needed. WriteAllBytes replaces any existing file of the same name.
		string path = Application.dataPath + "/XmlLevels/";
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		// ASCII encoding turns any non-ASCII character into '?'. Floats are written in the
		// invariant culture, so the decimal separator is always a point.
		File.WriteAllBytes (path + filename, Encoding.ASCII.GetBytes (data));
	}

	void SaveData () {
		// Builds the tree Level > Phases > Phase > (BallPosition, GK, optional BarrierPosition,
		// Requirements), followed by Objectives > Objective. Level is attached to the document
		// last, and InnerXml then gives the text that is written.
		XmlDocument newXmlDoc = new XmlDocument ();
		XmlElement levelElement = newXmlDoc.CreateElement ("Level");
		levelElement.SetAttribute ("levelNumber", levelNumber.ToString ());
		levelElement.SetAttribute ("numberOfPhases", numberOfPhases.ToString ());
		levelElement.SetAttribute ("goalsNeeded", goalsNeeded.ToString ());
		XmlElement phasesElement = newXmlDoc.CreateElement ("Phases");
		levelElement.AppendChild (phasesElement);
		// Each pass overwrites the shared phase fields, so the data for phase i is read before the
		// next CollectData call.
		for (int i = 0; i < numberOfPhases; i++) {
			CollectData (i);
			XmlElement phaseElement = newXmlDoc.CreateElement ("Phase");
			phasesElement.AppendChild (phaseElement);
			XmlElement ballPosElement = newXmlDoc.CreateElement ("BallPosition");
			ballPosElement.SetAttribute ("PosX", ballPosition.x.ToString (CultureInfo.InvariantCulture));
			ballPosElement.SetAttribute ("PosY", ballPosition.y.ToString (CultureInfo.InvariantCulture));
			ballPosElement.SetAttribute ("PosZ", ballPosition.z.ToString (CultureInfo.InvariantCulture));
			phaseElement.AppendChild (ballPosElement);
			//do we have a goal keeper setting?
			XmlElement gk = newXmlDoc.CreateElement ("GK");
			// The goalkeeper is written as "1" or "0". Wall bodies below use bool.ToString, which
			// gives "True" or "False".
			gk.SetAttribute ("GK", _hasGK ? "1" : "0");
			phaseElement.AppendChild (gk);
			if (_hasWall) {
				XmlElement barrierPosElement = newXmlDoc.CreateElement ("BarrierPosition");
				barrierPosElement.SetAttribute ("PosX", barrierPosition.x.ToString (CultureInfo.InvariantCulture));
				barrierPosElement.SetAttribute ("PosY", barrierPosition.y.ToString (CultureInfo.InvariantCulture));
				barrierPosElement.SetAttribute ("PosZ", barrierPosition.z.ToString (CultureInfo.InvariantCulture));
				// The wall is written as exactly six body flags, so wallBodies must hold at least
				// six entries when the phase has a wall.
				barrierPosElement.SetAttribute ("Body1", wallBodies[0].ToString ());
				barrierPosElement.SetAttribute ("Body2", wallBodies[1].ToString ());
				barrierPosElement.SetAttribute ("Body3", wallBodies[2].ToString ());
				barrierPosElement.SetAttribute ("Body4", wallBodies[3].ToString ());
				barrierPosElement.SetAttribute ("Body5", wallBodies[4].ToString ());
				barrierPosElement.SetAttribute ("Body6", wallBodies[5].ToString ());
				phaseElement.AppendChild (barrierPosElement);
			}
			int reqSize = phaseRequirements.Count;
			XmlElement requirementsElement = newXmlDoc.CreateElement ("Requirements");
			requirementsElement.SetAttribute ("Size", reqSize.ToString ());
			if (reqSize > 0) {
				for (int j = 0; j < reqSize; j++) {

					// The requirement's own GetType returns a REQUIREMENT_TYPE, which is written
					// as its enum integer (ARO is 0).
					ChallengeLevelSetter.REQUIREMENT_TYPE type = phaseRequirements[j].GetType ();
					XmlElement requirementElement = newXmlDoc.CreateElement ("Requirement");
					requirementElement.SetAttribute ("Type", ((int)type).ToString());
					Vector3 pos = phaseRequirements[j].GetPosition();
					Debug.Log (pos);
					Vector3 rot = phaseRequirements[j].GetRotation ();
					float scale = phaseRequirements[j].GetScale ();
					requirementElement.SetAttribute ("PosX", pos.x.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("PosY", pos.y.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("PosZ", pos.z.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("RotX", rot.x.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("RotY", rot.y.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("RotZ", rot.z.ToString (CultureInfo.InvariantCulture));
					requirementElement.SetAttribute ("Scale", scale.ToString (CultureInfo.InvariantCulture));
					requirementsElement.AppendChild (requirementElement);
				}
			}
			phaseElement.AppendChild (requirementsElement);
		}
		//objectives
		XmlElement objectivesElement = newXmlDoc.CreateElement ("Objectives");
		objectivesElement.SetAttribute ("ObjectivesCount", objectives.ToString ());
		levelElement.AppendChild (objectivesElement);
		Debug.Log (objectives);
		// The count comes from GetTotalObjectives, taken in CollectLevelData.
		for (int k = 0; k < objectives; k++) {
			
			CollectObjectiveData (k);
			Debug.Log (k);

			XmlElement objectiveElement = newXmlDoc.CreateElement ("Objective");
			objectiveElement.SetAttribute ("TotalGoals", objectiveGoals.ToString ());
			objectiveElement.SetAttribute ("Area", ((int)objectiveArea).ToString ());
			objectiveElement.SetAttribute ("ReqLength", objectiveReqs.Count.ToString());
			for (int i = 0; i < objectiveReqs.Count; i++)
			{
				// One attribute per requirement, numbered from zero: two requirements give
				// Requirement0 and Requirement1 with ReqLength "2".
				objectiveElement.SetAttribute("Requirement" + i.ToString(), ((int)objectiveReqs[i]).ToString());
			}
			objectiveElement.SetAttribute ("minDianapoints", minDianaPoints.ToString ());
			objectivesElement.AppendChild (objectiveElement);
		}
		newXmlDoc.AppendChild (levelElement);

		//write data
		WriteXMLData (newXmlDoc.InnerXml, "Level" + levelNumber + "Data.xml");
	}

	/// <summary>
	/// Fills the objective fields that SaveData reads for the current objective.
	/// </summary>
	void CollectObjectiveData (int objective) {
		Objective obj = ChallengeLevelSettings.Instance.GetObjective (objective);
		objectiveGoals = obj.GetTotalGoals ();
		objectiveArea = obj.GetObjectiveArea ();
		minDianaPoints = obj.GetMinDianaPoints ();
		obj.GetReqs (out objectiveReqs);
	}
}
