/*
 * Declares the Area enum of goal regions and the ILevelRequirement contract, through which a
 * requirement is set, checked, reset and given a position, rotation, scale and type.
 */
using UnityEngine;

public enum Area
{
    Top,
    Left,
    Right,
    Normal,
    CornerLeft,
    CornerRight,
    None,
    AnyCorner,
    AnyArea
}

public interface ILevelRequirement
{
    void SetRequirement();
    bool RequirementDone();
    void BallPassedReq();
    void ResetRequirement();
    void RestartRequirement();
    Vector3 GetPosition();
    Vector3 GetRotation();
    float GetScale();
    void SetPosition(Vector3 pos);
    void SetRotation(Vector3 rot);
    void SetScale(float f);
    void SetType(ChallengeLevelSetter.REQUIREMENT_TYPE type);
    void DecoupleGameObject();
    ChallengeLevelSetter.REQUIREMENT_TYPE GetType();
}
