/*
 * Holds the placement and completion state of one aro requirement and creates or reuses its scene
 * object. When no object is attached, SetRequirement instantiates the ARO prefab at the stored
 * position and links the requirement to the objectives. Otherwise it moves the existing object
 * back and clears done. The attached AroChecker reports a ball pass through BallPassedReq, and
 * RequirementDone reads the result.
 */
using UnityEngine;

public class AroLevelRequirement : ILevelRequirement {
    private bool done;
    private Vector3 position;
    private Vector3 rotation;
    private GameObject go;
    private float scaleReq;

    private ChallengeLevelSetter.REQUIREMENT_TYPE type = ChallengeLevelSetter.REQUIREMENT_TYPE.ARO;

    public AroLevelRequirement() {
        done = false;
        go = null;
    }


    /// <summary>
    /// Leaves done false and go null by default, so the first SetRequirement creates and links the
    /// object.
    /// </summary>
    public AroLevelRequirement(Vector3 position, float scale, Vector3 rotation) {
        SetPosition(position);
        SetRotation(rotation);
        SetScale(scale);
    }

    public AroLevelRequirement(GameObject go) {
        done = false;
        this.go = go;
    }

    public void SetGameObject(GameObject go) {
        this.go = go;
        SetRequirement();
    }

    public bool RequirementDone() {
        // With no object attached, the requirement counts as met.
        if (go == null)
            return true;
        return done;
    }

    public void SetRequirement() {
        if(go==null) {
            Debug.Log("Creating go");
            done = false;
            // The rotation given here is replaced by the LookAt that SetLevelReq runs inside
            // ResetTransform.
            go = Object.Instantiate(ChallengeLevelSettings.Instance.GetRequirementPrefab(ChallengeLevelSetter.REQUIREMENT_TYPE.ARO), position, Quaternion.Euler(rotation));
            ResetTransform();
            go.GetComponent<AroChecker>().ResetRequirement();
            go.GetComponent<RequirementTypeIdentifier>().type = ChallengeLevelSetter.REQUIREMENT_TYPE.ARO;
            ChallengeLevelSettings.Instance.LinkRequirementToObjectives(this);
        } else {
            ResetTransform();
            go.GetComponent<AroChecker>().ResetRequirement();
            done = false;
        }
    }

    private void ResetTransform() {
        go.transform.position = position;
        go.transform.localScale = Vector3.one * scaleReq;
        // Hands this requirement to the checker, which also caches its material; the checker's
        // ResetRequirement needs that first.
        go.GetComponent<AroChecker>().SetLevelReq(this);
    }

    public void BallPassedReq() {
        done = true;
    }

    public Vector3 GetPosition() {
        return position;
    }

    public void ResetRequirement() {
        done = false;
    }

    public void RestartRequirement() {
        done = false;
        go.GetComponent<AroChecker>().RestartRequirement();
    }

    public Vector3 GetRotation() {
        return rotation;
    }

    public float GetScale() {
        return scaleReq;
    }

    public void SetPosition(Vector3 pos) {
        position = pos;
    }

    public void SetRotation(Vector3 rot) {
        rotation = rot;
    }

    public void SetScale(float f) {
        scaleReq = f;
    }


    public void SetType(ChallengeLevelSetter.REQUIREMENT_TYPE type) {
        this.type = type;
    }

    public ChallengeLevelSetter.REQUIREMENT_TYPE GetType() {
        return type;
    }

    /// <summary>
    /// Dropping the reference makes the next SetRequirement create and link a new object.
    /// </summary>
    public void DecoupleGameObject() {
        go = null;
    }
}
