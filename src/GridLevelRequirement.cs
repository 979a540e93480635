/*
 * Counts ball passes through grid tiles of one type toward a required number. SetRequirement
 * reuses a GridManager already in the scene or instantiates the GRID_ANY prefab, so grid
 * requirements set up this way share one grid. GridManager then routes tile hits here. Passes on
 * tiles of another type are also forwarded to the requirement stored in GridManager.gridAny.
 */
using UnityEngine;

public class GridLevelRequirement : ILevelRequirement {
    private bool done;
    private int cantidadSumarAlReq=0;
    private int cantidadActual=0;
    private int cantidadNecesaria;
    private Vector3 position;
    private Vector3 rotation;
    private GameObject go;
    private float scaleReq;

    private ChallengeLevelSetter.REQUIREMENT_TYPE type ;

    public GridLevelRequirement(ChallengeLevelSetter.REQUIREMENT_TYPE type,int cantidadNecesaria) {
        done = false;
        this.type = type;
        this.cantidadNecesaria = cantidadNecesaria;
    }

    public void SetGameObject(GameObject go) {
        this.go = go;
        SetRequirement();
    }

    public bool RequirementDone() {
        return done;
    }
    /// <summary>
    /// Returns the passes since the previous call and zeroes the counter: after two passes it
    /// returns 2, and an immediate second call returns 0.
    /// </summary>
    public int RequirementDoneGridVersion() {
        int _cantidadSumarAlReq = cantidadSumarAlReq;
        cantidadSumarAlReq = 0;
        return _cantidadSumarAlReq;
    }

    public void SetRequirement() {
        if (go == null) {
            done = false;

            Object objExists = Object.FindObjectOfType(typeof(GridManager));
            if (objExists == null) {
                go = Object.Instantiate(ChallengeLevelSettings.Instance.GetRequirementPrefab(ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_ANY));
                ResetTransform();
            } else {
                go = ((GridManager)objExists).gameObject;
            }
            
            go.GetComponent<GridManager>().SetLevelReq(this);
        } else {
            ResetTransform();
            go.GetComponent<GridManager>().SetLevelReq(this);
            done = false;
        }
    }

    private void ResetTransform() {
        
    }

    public void BallPassedReq() {
        cantidadActual++;
        cantidadSumarAlReq++;
        // With cantidadNecesaria 3, the third pass sets done; cantidadActual keeps rising after
        // that.
        if (cantidadActual>= cantidadNecesaria) {
            done = true;
        }
        // A GRID_ANY requirement never forwards, which keeps the forwarded call from repeating
        // itself.
        if (type != ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_ANY && GridManager.gridAny!=null)
            GridManager.gridAny.BallPassedReq();
    }

    public Vector3 GetPosition() {
        return position;
    }

    public void ResetRequirement() {
        done = false;
    }

    public void RestartRequirement() {
        done = false;
        // cantidadSumarAlReq is left as it is; only RequirementDoneGridVersion clears it.
        cantidadActual = 0;
        go.GetComponent<GridManager>().RestartRequirement();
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

    /// <summary>
    /// Hides object.GetType; called on this class it returns the enum, which
    /// GridManager.SetLevelReq relies on.
    /// </summary>
    public ChallengeLevelSetter.REQUIREMENT_TYPE GetType() {
        return type;
    }

    public void DecoupleGameObject() { 
    }
}
