/*
 * Builds the home screen's challenge browser and fills the ChallengeLevelSettings prefabs.
 * BuildChallengeBrowser makes a hidden panel that two buttons open and close, plus a
 * ChallengeDetails with its texts, images and navigation buttons. It then adds three
 * ChallengeLevelSetter children: Objective, Phase and Req build the inspector structs, and
 * ChallengeLevel copies them onto a new setter. BuildChallengeSettings runs from the splash scene
 * on the ChallengeSettings object. It gives that object a ring prefab and a grid prefab with a
 * single tile.
 */
using UnityEngine;
using REQ = ChallengeLevelSetter.REQUIREMENT_TYPE;

public static partial class Scenes
{
	// The challenge browser: ChallengeDetails with one ChallengeLevelSetter child per level.
	static partial void BuildChallengeBrowser(Transform canvas)
	{
		// The panel starts inactive until ChallengesButton turns it on.
		GameObject panel = Obj("ChallengesPanel", canvas, false);
		Transform p = panel.transform;
		Button("ChallengesButton", canvas, () => panel.SetActive(true));
		Button("CloseChallenges", p, () => panel.SetActive(false));
		ChallengeDetails details = Add<ChallengeDetails>("ChallengeDetails", p);
		details.levelTitle = Text("ChallengeTitle", p);
		details.diamondsText = Text("ChallengeDiamonds", p);
		details.coinsText = Text("ChallengeCoins", p);
		details.heartsText = Text("ChallengeHearts", p);
		details.objectiveParent = (RectTransform)Obj("ChallengeObjectives", p).transform;
		details._lock = Obj("ChallengeLock", p);
		details.CheckmarkCompletedLevel = Obj("ChallengeDone", p);
		details.LifeTopBar = Image("ChallengeLifeTopBar", p);
		details.playButtonLife = Image("ChallengePlayLife", p);
		details.heartSprite = new Sprite { name = "Heart" };
		details.noLifesWindow = Obj("ChallengeNoLives", p, false);
		Button("ChallengeNoLivesClose", details.noLifesWindow.transform, () => details.noLifesWindow.SetActive(false));
		Button("NextChallenge", p, details.NextLevel);
		Button("PreviousChallenge", p, details.PreviousLevel);
		Button("PlayChallenge", p, details.PlayLevel);
		details.objectivePrefab = Host.Prefab("ChallengeObjective");
		// Text and Separator are built as children of the objective prefab object.
		Text("Text", details.objectivePrefab.transform);
		Obj("Separator", details.objectivePrefab.transform);

		Transform levels = details.transform;
		// The first two levels share this ball position, as does the grid level's each phase.
		Vector3 ball = new Vector3(0, 0, -11);
		// Rings; the second phase has a wall and no keeper.
		ChallengeLevel(levels, 0, 150, 250, 1, new[] { Objective(Area.AnyArea, 2, REQ.ARO) },
			Phase(ball, true, null, Req(REQ.ARO, new Vector3(0, 1.2f, -3))),
			Phase(new Vector3(-3, 0, -12), false, new Vector3(-1.5f, 0, -9), Req(REQ.ARO, new Vector3(-2, 1.5f, -3))),
			Phase(new Vector3(3, 0, -12), false, null, Req(REQ.ARO, new Vector3(2, 1.5f, -3))));
		// The target: fixed, then moving; and a goal on the left.
		ChallengeLevel(levels, 1, 10, 100, 1, new[] { Objective(Area.AnyArea, 1, REQ.DIANA), Objective(Area.Left, 1) },
			Phase(ball, true, null, Req(REQ.DIANA, Vector3.zero, 50)),
			Phase(ball, true, null, Req(REQ.DIANA, Vector3.zero, 50)),
			Phase(ball, true, null, Req(REQ.DIANA_MOVIL, Vector3.zero, 50)));
		// The grid: two goals through blue tiles.
		ChallengeLevelSetter.InspectorRequirement[] grid = { Req(REQ.GRID_ANY, Vector3.zero), Req(REQ.GRID_BLUE, Vector3.zero), Req(REQ.GRID_RED, Vector3.zero) };
		// All four phases get the same grid array instance, because an array passed to a params
		// parameter goes through as it is. Phases 3 and 4 have no keeper.
		ChallengeLevel(levels, 2, 20, 150, 2, new[] { Objective(Area.AnyArea, 2, REQ.GRID_BLUE) },
			Phase(ball, true, null, grid), Phase(ball, true, null, grid), Phase(ball, false, null, grid), Phase(ball, false, null, grid));
	}

	/// <summary>
	/// Names the setter one past its number, so level 0 becomes ChallengeLevel1. goalsNeeded is the
	/// count of objectives, not the sum of their totalGoals. Level 0 gets 1 even though its
	/// objective asks for 2 goals, and level 1 gets 2 from two one-goal objectives.
	/// </summary>
	static void ChallengeLevel(Transform parent, int number, int diamonds, int gold, int hearts, ChallengeLevelSetter.ObjectiveInspector[] objectives, params ChallengeLevelSetter.PhaseInfoInspector[] phases)
	{
		ChallengeLevelSetter level = Add<ChallengeLevelSetter>("ChallengeLevel" + (number + 1), parent);
		level.levelNumber = number;
		level.numberOfPhases = phases.Length;
		level.goalsNeeded = objectives.Length;
		level.diamondsToEarn = diamonds;
		level.goldToEarn = gold;
		level.heartsToEarn = hearts;
		level.objectives = objectives;
		level.phases = phases;
	}

	static ChallengeLevelSetter.ObjectiveInspector Objective(Area area, int goals, params REQ[] reqs)
	{
		// Gives 50 points when any requirement is DIANA or DIANA_MOVIL, otherwise 0.
		// Objective(Area.Left, 1) passes no requirements, Array.Exists finds nothing, and the
		// result is 0.
		int points = System.Array.Exists(reqs, r => r == REQ.DIANA || r == REQ.DIANA_MOVIL) ? 50 : 0;
		return new ChallengeLevelSetter.ObjectiveInspector { area = area, totalGoals = goals, requirement = reqs, minDianaPoints = points };
	}

	// A phase; a wall position puts up the wall with its six bodies.
	static ChallengeLevelSetter.PhaseInfoInspector Phase(Vector3 ball, bool keeper, Vector3? wall, params ChallengeLevelSetter.InspectorRequirement[] reqs)
	{
		// With no wall, barrierPosition falls back to Vector3.zero and wall is false.
		// hasRequirements follows the requirement count.
		return new ChallengeLevelSetter.PhaseInfoInspector
		{
			ballPosition = ball,
			barrierPosition = wall ?? Vector3.zero,
			goalKeeper = keeper,
			wall = wall != null,
			wallBodies = new[] { true, true, true, true, true, true },
			hasRequirements = reqs.Length > 0,
			requirements = reqs
		};
	}

	/// <summary>
	/// minPoints defaults to 0, so only the target requirements pass 50.
	/// </summary>
	static ChallengeLevelSetter.InspectorRequirement Req(REQ type, Vector3 position, int minPoints = 0)
	{
		return new ChallengeLevelSetter.InspectorRequirement { type = type, positionReq = position, minDianaPoints = minPoints };
	}

	// The requirement prefabs on the persistent ChallengeSettings: a ring, and the grid with its tile.
	static partial void BuildChallengeSettings(GameObject settings)
	{
		// The component exists because BuildSplash adds it with Add before calling this method.
		ChallengeLevelSettings s = settings.GetComponent<ChallengeLevelSettings>();
		s.aroPrefab = Host.Prefab("Aro");
		s.aroPrefab.AddComponent<Collider>();
		s.aroPrefab.AddComponent<MeshRenderer>();
		s.aroPrefab.AddComponent<RequirementTypeIdentifier>();
		s.aroPrefab.AddComponent<AroChecker>();
		s.gridPrefab = Host.Prefab("Grid");
		// The grid prefab holds one Tile child, typed GRID_ANY here.
		GameObject tile = Obj("Tile", s.gridPrefab.transform);
		tile.AddComponent<Collider>();
		tile.AddComponent<SpriteRenderer>();
		tile.AddComponent<RequirementTypeIdentifier>().type = REQ.GRID_ANY;
		tile.AddComponent<GridChecker>();
		tile.AddComponent<TileName>();
		s.gridPrefab.AddComponent<GridManager>();
	}

	// Host aid for typed commands: names each tile by its index and colour, e.g. "Tile7_GRID_BLUE".
	class TileName : MonoBehaviour
	{
		void Start()
		{
			// The name is set once, at Start, so it reflects the type and sibling index of that
			// moment. Later changes to either do not rename the tile.
			name = "Tile" + transform.GetSiblingIndex() + "_" + GetComponent<RequirementTypeIdentifier>().type;
		}
	}
}
