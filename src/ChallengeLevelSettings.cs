/*
 * Copies a level setter's objectives and phases into runtime objects and keeps them across scene
 * loads in a single instance. SetLevel builds everything and rewinds to phase zero.
 * SetRequirements then places one phase's requirements and links each of them to the objectives
 * whose HasReq accepts its type. CheckObjective forwards each area to every objective.
 * currentPhase is read by every phase lookup that passes -1; within this class it only restarts at
 * zero in SetLevel and ResetChallenge and only grows in PassPhase.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the challenge level chosen in the browser across the scene load: phases, requirements and
/// objectives.
/// </summary>
public class ChallengeLevelSettings : MonoBehaviour {
	/// <summary>
	/// requirements starts as an empty list, so a phase whose setter has hasRequirements off holds
	/// an empty list rather than null.
	/// </summary>
	[System.Serializable]
	public class PhaseInfo {
		public Vector3 ballPosition, barrierPosition;
		public bool goalKeeper, wall;
		public bool[] wallBodies;
		public List<ILevelRequirement> requirements = new List<ILevelRequirement> ();
	}

	public static ChallengeLevelSettings Instance;

	public int levelNumber;
	public int numberOfPhases;
	public int goalsNeeded;
	public int diamondsToEarn;
	public int goldToEarn;
	public int heartsToEarn;
	public GameObject aroPrefab;
	public GameObject gridPrefab;

	List<Objective> objectives = new List<Objective> ();
	List<PhaseInfo> phases = new List<PhaseInfo> ();
	int currentPhase;

	/// <summary>
	/// The first instance survives scene loads; any later copy, such as one in a reloaded scene,
	/// destroys its own GameObject, so the level chosen earlier is kept.
	/// </summary>
	void Awake () {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (Instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Switches to challenge mode and rebuilds objectives and phases from new lists, so nothing
	/// from an earlier level carries over.
	/// </summary>
	public void SetLevel (ChallengeLevelSetter setter) {
		LevelManager.LevelGameMode = LevelManager.GameMode.Challenge;
		levelNumber = setter.levelNumber;
		numberOfPhases = setter.numberOfPhases;
		goalsNeeded = setter.goalsNeeded;
		diamondsToEarn = setter.diamondsToEarn;
		goldToEarn = setter.goldToEarn;
		heartsToEarn = setter.heartsToEarn;
		objectives = new List<Objective> ();
		foreach (ChallengeLevelSetter.ObjectiveInspector o in setter.objectives) {
			objectives.Add (new Objective (o));
		}
		phases = new List<PhaseInfo> ();
		foreach (ChallengeLevelSetter.PhaseInfoInspector p in setter.phases) {
			PhaseInfo phase = new PhaseInfo ();
			phase.ballPosition = p.ballPosition;
			phase.barrierPosition = p.barrierPosition;
			phase.goalKeeper = p.goalKeeper;
			phase.wall = p.wall;
			phase.wallBodies = p.wallBodies;
			// The setter's requirement list is read only when hasRequirements is set.
			if (p.hasRequirements) {
				foreach (ChallengeLevelSetter.InspectorRequirement r in p.requirements) {
					phase.requirements.Add (CreateRequirement (r));
				}
			}
			phases.Add (phase);
		}
		currentPhase = 0;
	}

	/// <summary>
	/// ARO maps to AroLevelRequirement, both DIANA types map to DianaLevelRequirement (flagged when
	/// DIANA_MOVIL), and every other type maps to a grid requirement placed with the setter's
	/// position, rotation and scale.
	/// </summary>
	ILevelRequirement CreateRequirement (ChallengeLevelSetter.InspectorRequirement r) {
		switch (r.type) {
		case ChallengeLevelSetter.REQUIREMENT_TYPE.ARO:
			return new AroLevelRequirement (r.positionReq, r.scale, r.rotationReq);
		case ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA:
		case ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL:
			return new DianaLevelRequirement (r.type == ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL, r.minDianaPoints);
		default:
			GridLevelRequirement grid = new GridLevelRequirement (r.type, 1);
			grid.SetPosition (r.positionReq);
			grid.SetRotation (r.rotationReq);
			grid.SetScale (r.scale);
			return grid;
		}
	}

	/// <summary>
	/// Rewinds to the first phase and resets each objective; the phases and their requirements stay
	/// as built.
	/// </summary>
	public void ResetChallenge () {
		currentPhase = 0;
		foreach (Objective o in objectives) {
			o.Reset ();
		}
	}

	public int GetCurrentPhase () {
		return currentPhase;
	}

	public void PassPhase () {
		currentPhase++;
	}

	public bool IsLevelComplete () {
		foreach (Objective o in objectives) {
			if (!o.IsDone ())
				return false;
		}
		return true;
	}

	public void CheckObjective (Area area) {
		foreach (Objective o in objectives) {
			o.CheckObjective (area);
		}
	}

	/// <summary>
	/// Only the requirements of the current phase count; an objective with none of them in this
	/// phase gets nothing. goals is the number of grid hits when a grid requirement is among them,
	/// else 1.
	/// </summary>
	public bool CheckLevelRequirements (List<ILevelRequirement> reqs, out int goals) {
		goals = 1;
		List<ILevelRequirement> current = GetPhase (-1).requirements;
		bool found = false;
		bool grid = false;
		int gridGoals = 0;
		// Requirements outside the current phase are skipped, and any current one not done returns
		// false at once. Example: a grid requirement whose RequirementDoneGridVersion returns 3,
		// plus a requirement from another phase, gives found true and goals 3.
		foreach (ILevelRequirement req in reqs) {
			if (!current.Contains (req))
				continue;
			if (!req.RequirementDone ())
				return false;
			found = true;
			if (req is GridLevelRequirement) {
				grid = true;
				gridGoals += ((GridLevelRequirement)req).RequirementDoneGridVersion ();
			}
		}
		if (grid)
			goals = gridGoals;
		return found;
	}

	/// <summary>
	/// Objectives that already hold this requirement are skipped, so calling this again for the
	/// same phase adds no duplicates.
	/// </summary>
	public void LinkRequirementToObjectives (ILevelRequirement req) {
		foreach (Objective o in objectives) {
			if (o.HasReq (req.GetType ()) && !o.reqs.Contains (req))
				o.reqs.Add (req);
		}
	}

	/// <summary>
	/// Removes the rings and the target of the previous phase, then places this phase's
	/// requirements. The grid board stays for the whole level.
	/// </summary>
	public void SetRequirements (int phase) {
		// Decouples the requirements of every phase, not only the previous one, and then destroys
		// any AroChecker still in the scene.
		foreach (PhaseInfo p in phases) {
			foreach (ILevelRequirement req in p.requirements) {
				req.DecoupleGameObject ();
			}
		}
		foreach (AroChecker aro in FindObjectsOfType<AroChecker> ()) {
			Destroy (aro.gameObject);
		}
		// Hides the first grandchild of the object named CanvasModoDiana before the new phase's
		// requirements are placed.
		GameObject.Find ("CanvasModoDiana").transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
		// GetPhase clamps the index, so a phase past the last places the last phase's requirements
		// again.
		foreach (ILevelRequirement req in GetPhase (phase).requirements) {
			req.SetRequirement ();
			LinkRequirementToObjectives (req);
		}
	}

	/// <summary>
	/// Shows the barrier only for a phase with a wall. Child i of the barrier is then switched by
	/// wallBodies[i].
	/// </summary>
	public void SetBarrier () {
		PhaseInfo phase = GetPhase (-1);
		Transform barrier = FindObjectOfType<ChallengeLevelManager> ().barrier;
		barrier.gameObject.SetActive (phase.wall);
		if (phase.wall) {
			barrier.position = phase.barrierPosition;
			for (int i = 0; i < barrier.childCount; i++) {
				barrier.GetChild (i).gameObject.SetActive (phase.wallBodies[i]);
			}
		}
	}

	/// <summary>
	/// Phase -1 is the current one. Phases bought past the last replay the last one.
	/// </summary>
	PhaseInfo GetPhase (int phase) {
		// Example: with 3 phases and currentPhase 4 after two bought shots, Min(4, 2) returns the
		// third phase.
		if (phase == -1)
			phase = currentPhase;
		return phases[Mathf.Min (phase, phases.Count - 1)];
	}

	/// <summary>
	/// An i of 0 gives x, 1 gives y, and any other value gives z.
	/// </summary>
	public float GetBallCoordinatePosition (int i) {
		Vector3 pos = GetPhase (-1).ballPosition;
		if (i == 0)
			return pos.x;
		if (i == 1)
			return pos.y;
		return pos.z;
	}

	public Vector3 GetBallPosition (int phase) {
		return GetPhase (phase).ballPosition;
	}

	public Vector3 GetBarrierPosition (int phase) {
		return GetPhase (phase).barrierPosition;
	}

	public bool GetGoalKeeper (int phase = -1) {
		return GetPhase (phase).goalKeeper;
	}

	public bool HasWall (int phase) {
		return GetPhase (phase).wall;
	}

	public void GetWallBodies (out bool[] bodies, int phase) {
		bodies = GetPhase (phase).wallBodies;
	}

	public void GetPhaseRequirements (int phase, out List<ILevelRequirement> reqs) {
		reqs = GetPhase (phase).requirements;
	}

	public int GetTotalObjectives () {
		return objectives.Count;
	}

	public Objective GetObjective (int i) {
		return objectives[i];
	}

	/// <summary>
	/// Only ARO has its own prefab; every other type, including both DIANA types, gets gridPrefab.
	/// </summary>
	public GameObject GetRequirementPrefab (ChallengeLevelSetter.REQUIREMENT_TYPE type) {
		if (type == ChallengeLevelSetter.REQUIREMENT_TYPE.ARO)
			return aroPrefab;
		return gridPrefab;
	}

	/// <summary>
	/// True when any requirement of the current phase has type DIANA_MOVIL.
	/// </summary>
	public bool GetDianaMovil () {
		foreach (ILevelRequirement req in GetPhase (-1).requirements) {
			if (req.GetType () == ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL)
				return true;
		}
		return false;
	}
}
