/*
 * Remembers the camera's position and rotation at Awake and restores both on reset; share points
 * to the last awakened instance.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager share;

    Vector3 startPosition;
    Vector3 startRotation;

    void Awake()
    {
        share = this;
        startPosition = transform.position;
        startRotation = transform.eulerAngles;
    }

    public void reset()
    {
        transform.position = startPosition;
        transform.eulerAngles = startRotation;
    }
}
