/*
 * Tracks one diana requirement with a minimum score. SetRequirement activates a fixed child of
 * CanvasModoDiana, tags it with this type and subscribes to GoalDetermine.EventDianaImpact, after
 * which OnDianaImpact marks the requirement done. DecoupleGameObject removes the handler and drops
 * the object, so the next SetRequirement subscribes again.
 */
using UnityEngine;

public class DianaLevelRequirement : ILevelRequirement {

    private bool done;
    private GameObject go;
    private float scaleReq;

    ChallengeLevelSetter.REQUIREMENT_TYPE type;

    int minPoints;

    public DianaLevelRequirement(bool isMovil, int minPoints) {
        this.minPoints = minPoints;
        done = false;
        // The flag picks DIANA_MOVIL or DIANA; SetRequirement later passes this type on to
        // DianaScript.
        type = isMovil ? ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL : ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA;
    }

    public void BallPassedReq() {
        done = true;
    }

    public void OnDianaImpact(bool hasImpact,int pointsMade) {
        Debug.Log(pointsMade);
        // Only an impact scoring at least minPoints counts. With minPoints 5, 7 points marks it
        // done and 4 does not. Once done, later impacts are ignored until SetRequirement clears
        // done.
        if (hasImpact && !done && pointsMade>=minPoints)
            BallPassedReq();
    }

    ~DianaLevelRequirement() {
        GoalDetermine.EventDianaImpact -= OnDianaImpact;
    }
    public void DecoupleGameObject() {
        GoalDetermine.EventDianaImpact -= OnDianaImpact;
        go = null;
    }

    public Vector3 GetPosition() {
        return Vector3.zero;
    }

    public Vector3 GetRotation() {
        return Vector3.zero;
    }

    public float GetScale() {
        return 1;
    }

    public bool RequirementDone() {
        // With no object attached, the requirement counts as met.
        if (go == null)
            return true;
        return done;
    }

    public void SetGameObject(GameObject g) {
        go = g;
    }
    public void ResetRequirement() {
    }

    public void RestartRequirement() {
    }

    public void SetPosition(Vector3 pos) {
    }

    public void SetRequirement() {
        if(go==null) {
            Debug.Log("Creating go");
            done = false;
            go = GameObject.Find("CanvasModoDiana").transform.GetChild(0).GetChild(0).gameObject;
            go.SetActive(true);
            go.GetComponent<RequirementTypeIdentifier>().type = type;
            go.GetComponent<DianaScript>().SetRequirement(type);
            GoalDetermine.EventDianaImpact += OnDianaImpact;
        } else {
            Debug.Log("go assigned");
            done = false;
        }
    }

    public void SetRotation(Vector3 rot) {
    }

    public void SetScale(float f) {
    }
    public void SetType(ChallengeLevelSetter.REQUIREMENT_TYPE type) {
        this.type = type;
    }
    ChallengeLevelSetter.REQUIREMENT_TYPE ILevelRequirement.GetType() {
        return type;
    }
}
