/*
 * Holds one challenge objective: how many goals, into which area and with which requirement types,
 * plus the live requirement objects in reqs. CheckObjective matches a scored goal's area and calls
 * AddGoal. AddGoal counts one goal, or the count that
 * ChallengeLevelSettings.CheckLevelRequirements returns when requirements exist, and marks the
 * objective done at totalGoals. The UI set through SetUIManager is updated on each AddGoal and on
 * Reset, so it must be set first. ToString assembles the localized objective text.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Objective {
    [SerializeField]
    private int
    totalGoals;
    /// <summary>
    /// Not serialized; the constructor and Reset zero it.
    /// </summary>
    private int
    currentGoals;
    [SerializeField]
    private Area
    area;
    [SerializeField]
    private List<ChallengeLevelSetter.REQUIREMENT_TYPE>
    requirements;
    [SerializeField]
    private int
    minDianaPoints;
    private bool
    isDone;

    private ChallengeObjectiveUI ui;
    /// <summary>
    /// Filled from outside; AddGoal passes it to CheckLevelRequirements.
    /// </summary>
    [HideInInspector]
    public List<ILevelRequirement> reqs = new List<ILevelRequirement>();

    /// <summary>
    /// Copies the inspector settings. minDianaPoints is copied only when some requirement is DIANA
    /// or DIANA_MOVIL, so other objectives keep 0.
    /// </summary>
    public Objective(ChallengeLevelSetter.ObjectiveInspector objectiveInspector) {
        isDone = false;
        currentGoals = 0;
        totalGoals = objectiveInspector.totalGoals;
        area = objectiveInspector.area;
        requirements = new List<ChallengeLevelSetter.REQUIREMENT_TYPE>();
        for (int i = 0; i < objectiveInspector.requirement.Length; i++) {


            requirements.Add(objectiveInspector.requirement[i]);
            if(requirements[i]==ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA || requirements[i] == ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL) {
                minDianaPoints = objectiveInspector.minDianaPoints;
            }
        }
    }
    public bool IsDone() {
        return isDone;
    }
    public void AddGoal() {
        if(!isDone) {
            if (requirements.Count > 0) {
                int _goals;
                // Goals count only when the check returns true, and then by _goals rather than
                // one: totalGoals 3 with _goals 2 on two shots reaches 4 and sets isDone.
                if (ChallengeLevelSettings.Instance.CheckLevelRequirements(reqs, out _goals)) {
                    Debug.Log(_goals);
                    currentGoals+=_goals;
                }
            } else {
                // Objectives without requirement types count each matching goal as one.
                currentGoals++;
            }

            // Reaching or passing totalGoals finishes the objective; later calls do nothing until
            // Reset.
            if (currentGoals >= totalGoals)
                isDone = true;
            // The UI refreshes on every call that gets this far, even when no goal was added.
            ui.UpdateChallenge(isDone);
        }

    }
    public void CheckObjective(Area goalArea) {
        bool checker = false;
        // An exact match counts for any area, so AnyCorner also accepts an AnyCorner goal and None
        // accepts only a None goal.
        if (goalArea == area) {
            checker = true;
        } else if (area == Area.AnyCorner) {
            if (goalArea == Area.CornerLeft || goalArea == Area.CornerRight)
                checker = true;
        } else if (area == Area.AnyArea) {
            // AnyArea accepts every goal area.
            checker = true;
        }
        if (checker)
            AddGoal();
    }

    /// <summary>
    /// Clears the count and the done flag but keeps requirements, reqs and ui.
    /// </summary>
    public void Reset() {
        currentGoals = 0;
        isDone = false;
        ui.UpdateChallenge(isDone);
    }
    public void SetUIManager(ChallengeObjectiveUI ui) {
        this.ui = ui;
    }



    /// <summary>
    /// Builds the text from localization keys in the current game language. The score part picks
    /// the singular or plural goal key from totalGoals, and the area adds its key except for None
    /// and AnyArea. The aro and diana parts follow; grid requirement types replace everything built
    /// so far with grid wording.
    /// </summary>
    public override string ToString() {
        string toReturn = string.Empty;
        if (totalGoals > 1) {
            toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Score") + " " + totalGoals.ToString() + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Goals");
        } else {
            toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Score") + " " + totalGoals.ToString() + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Goal");
        }
        switch (area) {
            case Area.Top:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Top");
                break;
            case Area.Left:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Left");
                break;
            case Area.Right:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Right");
                break;
            case Area.Normal:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Normal");
                break;
            case Area.CornerLeft:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.CornerLeft");
                break;
            case Area.CornerRight:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.CornerRight");
                break;
            case Area.None:
                break;
            case Area.AnyCorner:
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AnyCorner");
                break;
            case Area.AnyArea:
                break;
            default:
                break;
        }
        if (requirements.Count > 0) {
            int howManyAros=0 ;
            bool diana = false;
            bool gridAny =false;
            bool gridRed = false;
            bool gridBlue = false;
            // One pass counts aros and flags which other types appear.
            for (int i = 0; i < requirements.Count; i++) {
                if(requirements[i]== ChallengeLevelSetter.REQUIREMENT_TYPE.ARO) {
                    howManyAros++;
                }
                if(requirements[i]== ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA || requirements[i] == ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL) {
                    diana = true;
                }
                if(requirements[i] == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_ANY) {
                    gridAny = true;
                }
                if(requirements[i] == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_RED) {
                    gridRed = true;
                }
                if(requirements[i] == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_BLUE) {
                    gridBlue = true;
                }
            }
            // For example, totalGoals 2, area Top and two ARO requirements give Objective.Score,
            // 2, Objective.Goals, Objective.Top, Objective.Aro1, 2 and Objective.AroTypePlural,
            // joined with spaces.
            if (howManyAros > 0) {
                toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Aro1") + " " + howManyAros.ToString() + " ";
                if (howManyAros == 1) {
                    toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroType");
                } else {
                    toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroTypePlural");
                }
            }
            if (diana) {
                // A positive minimum adds the minimum-points wording; 0 uses the single-diana key.
                if (minDianaPoints > 0) {
                    toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroMinimum") + " " + minDianaPoints.ToString() + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Diana");
                } else {
                    toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.DianaSingle");
                }
            }
            // Grid checks run in the order any, red, blue, so when several grid types appear the
            // last one found sets the text. Red and blue add the aro part back; any does not.
            if (gridAny) {
                toReturn = Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Grid1") + " " + totalGoals + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.GridAny");
            }
            if(gridRed) {
                toReturn = Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Grid1") + " " + totalGoals + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.GridRed");
                if (howManyAros > 0) {
                    toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Aro1") + " " + howManyAros.ToString() + " ";
                    if (howManyAros == 1) {
                        toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroType");
                    } else {
                        toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroTypePlural");
                    }
                }
            }
            if (gridBlue) {
                toReturn = Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Grid1") + " " + totalGoals + " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.GridBlue");
                if (howManyAros > 0) {
                    toReturn += " " + Localization.GetString(DataSaver.instance.GameLanguage, "Objective.Aro1") + " " + howManyAros.ToString() + " ";
                    if (howManyAros == 1) {
                        toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroType");
                    } else {
                        toReturn += Localization.GetString(DataSaver.instance.GameLanguage, "Objective.AroTypePlural");
                    }
                }
            }
        }

        return toReturn;
    }

    internal int GetCurrentGoals() {
        return currentGoals;
    }

    internal int GetTotalGoals() {
        return totalGoals;
    }

    internal Area GetObjectiveArea() {
        return area;
    }

    /// <summary>
    /// Hands out a copy, so callers cannot change the objective's own list.
    /// </summary>
    internal void GetReqs(out List<ChallengeLevelSetter.REQUIREMENT_TYPE> reqs) {
        reqs = new List<ChallengeLevelSetter.REQUIREMENT_TYPE>(requirements);
    }

    internal int GetMinDianaPoints() {
        return minDianaPoints;
    }

    internal bool HasReq(ChallengeLevelSetter.REQUIREMENT_TYPE type) {
        for (int i = 0; i < requirements.Count; i++) {
            if(requirements[i]==type)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Counts duplicates too: two ARO entries give 2.
    /// </summary>
    internal int HowManyReq(ChallengeLevelSetter.REQUIREMENT_TYPE type) {
        int repetitions =0;
        for (int i = 0; i < requirements.Count; i++) {
            if (requirements[i] == type)
                repetitions++;
        }
        return repetitions;
    }
}

/// <summary>
/// Pairs a requirement type with the minimum diana points that go with it.
/// </summary>
public class REQGOALS {
    public ChallengeLevelSetter.REQUIREMENT_TYPE type;
    public int minDianaPoints;
    public REQGOALS(ChallengeLevelSetter.REQUIREMENT_TYPE type,int minDianaPoints) {
        this.type = type;
        this.minDianaPoints = minDianaPoints;
    }
    /// <summary>
    /// True only for the exact type stored.
    /// </summary>
    public bool HasReq(ChallengeLevelSetter.REQUIREMENT_TYPE req) {
        return this.type == req;
    }
}
