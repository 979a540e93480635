using System;
using UnityEngine;

/// <summary>
/// On the goal trigger, or with missTrigger on the trigger around it. The first one the kicked ball
/// enters finishes the shot.
/// </summary>
public class GoalDetermine : MonoBehaviour
{
    public static event Action<bool, Area> EventFinishShoot;
    public static event Action<bool, int> EventDianaImpact;

    public bool missTrigger;
    public float[] dianaRadius = { 0.25f, 0.5f, 0.8f };
    public int[] dianaPoints = { 50, 25, 10 };

    static bool ballInPlay;

    void OnEnable()
    {
        Shoot.EventShoot += BallKicked;
    }

    void OnDisable()
    {
        Shoot.EventShoot -= BallKicked;
    }

    void BallKicked()
    {
        ballInPlay = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!ballInPlay || !other.CompareTag("Ball"))
            return;
        ballInPlay = false;
        if (missTrigger)
        {
            if (EventFinishShoot != null)
                EventFinishShoot(false, Area.None);
            return;
        }
        DianaScript diana = FindObjectOfType<DianaScript>();
        if (diana != null)
            DianaImpact(other.transform.position - diana.transform.position);
        Vector3 mouth = other.transform.position - transform.position;
        if (EventFinishShoot != null)
            EventFinishShoot(true, GetArea(mouth.x, mouth.y));
    }

    /// <summary>
    /// The mouth is 7.2 wide and 2.4 high, centred on x. Outer thirds are Left and Right, the upper
    /// third is Top, and where they meet the corners.
    /// </summary>
    static Area GetArea(float x, float y)
    {
        bool top = y > 1.6f;
        if (x < -1.2f)
            return top ? Area.CornerLeft : Area.Left;
        if (x > 1.2f)
            return top ? Area.CornerRight : Area.Right;
        return top ? Area.Top : Area.Normal;
    }

    void DianaImpact(Vector3 offset)
    {
        float distance = new Vector2(offset.x, offset.y).magnitude;
        for (int i = 0; i < dianaRadius.Length; i++)
        {
            if (distance <= dianaRadius[i])
            {
                Debug.Log("Diana impact: " + dianaPoints[i]);
                if (EventDianaImpact != null)
                    EventDianaImpact(true, dianaPoints[i]);
                return;
            }
        }
        if (EventDianaImpact != null)
            EventDianaImpact(false, 0);
    }
}
