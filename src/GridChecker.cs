/*
 * One tile of the grid. Start colours it by its RequirementTypeIdentifier type, and the first Ball
 * contact reports to the requirement set by SetLevelReq and deactivates the tile.
 */
using UnityEngine;

public class GridChecker : MonoBehaviour {
    private GridLevelRequirement req;
    private bool _checked;
    RequirementTypeIdentifier myType;
    void Awake() {
        myType = GetComponent<RequirementTypeIdentifier>();
    }

    void Start () {
        RestartRequirement();
	}

    public void SetLevelReq(GridLevelRequirement r) {
        _checked = false;
        this.req = r; 
    }

    internal void RestartRequirement() {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (myType.type == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_BLUE) {
            sr.color = Color.blue;
            // Keeps the RGB just set and lowers alpha to 0.75, so blue becomes (0, 0, 1, 0.75).
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.75f);
        }else if (myType.type == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_RED) {
            sr.color = Color.red;
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.75f);
        } else {
            sr.color = Color.white;
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.75f);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (!_checked && other.CompareTag("Ball")) {
            req.BallPassedReq();
            _checked = true;
            // Deactivating hides the tile; ResetRequirement only clears _checked and does not turn
            // the tile back on.
            this.gameObject.SetActive(false);
        }
    }

    internal void ResetRequirement() {
        _checked = false;
    }

    /// <summary>
    /// Lets GridManager match tiles against a requirement's type.
    /// </summary>
    public ChallengeLevelSetter.REQUIREMENT_TYPE GetReqType() {
        return myType.type;
    }
}
