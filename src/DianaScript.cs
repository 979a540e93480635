/*
 * Places the target at a random preset position or plays a random movement clip, depending on
 * whether it is mobile; that flag comes from LevelManager or, in Challenge mode, from the
 * challenge settings.
 */
using UnityEngine;

public class DianaScript : MonoBehaviour
{

    public LevelManager MainScript;
    public bool DianaMobil;
    public Vector3[] Positions;
    public AnimationClip[] Anims;
    public Renderer dianaCenter;
    public Renderer dianaMiddle;
    public Renderer dianaOutZone;

    int minPoints;

    // Use this for initialization
    void Start()
    {
        if (LevelManager.LevelGameMode != LevelManager.GameMode.Challenge)
        {
            DianaMobil = MainScript.DianaMobil;
        }
        else
        {
            DianaMobil = ChallengeLevelSettings.Instance.GetDianaMovil();
        }
        ResetPosOrAnim();
    }
    public void ResetPosOrAnim()
    {
        if (!DianaMobil)
        {
            transform.localPosition = Positions[UnityEngine.Random.Range(0, Positions.Length)];
        }
        else
        {
            gameObject.GetComponent<Animation>().Play(Anims[UnityEngine.Random.Range(0, Anims.Length)].name);
        }

    }
    public void SetRequirement(ChallengeLevelSetter.REQUIREMENT_TYPE type)
    {
        // Only the moving requirement changes the flag, and this method never turns it back off;
        // the target is reset for every type.
        if (type == ChallengeLevelSetter.REQUIREMENT_TYPE.DIANA_MOVIL)
        {
            DianaMobil = true;
        }
        ResetPosOrAnim();
    }
}
