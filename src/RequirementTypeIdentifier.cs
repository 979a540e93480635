/*
 * Tags an object with a requirement type that checkers and managers read or set.
 */
using UnityEngine;

public class RequirementTypeIdentifier : MonoBehaviour {

    public ChallengeLevelSetter.REQUIREMENT_TYPE type;
}
