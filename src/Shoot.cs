using System;
using UnityEngine;

/// <summary>
/// The ball. A swipe longer than minDistance kicks it while touch is enabled.
/// </summary>
public class Shoot : MonoBehaviour
{
    public static Shoot share;
    public static event Action EventShoot;

    public float _ballControlLimit = 1000;
    public float minDistance = 50;
    public float factorUp = 0.4f;
    public float factorDown = 0.1f;
    public float factorLeftRight = 0.5f;
    public float factorLeftRightMultiply = 1;
    public float _speedMin = 15;
    public float _speedMax = 30;
    public float _distanceMinZ = -22;
    public float _distanceMaxZ = -16;
    public float _distanceMinX = -4;
    public float _distanceMaxX = 4;

    public Transform player;
    public bool postHit;

    Rigidbody rb;
    float ballHeight;
    bool touchEnabled;
    bool swiping;
    Vector3 swipeStart;

    void Awake()
    {
        share = this;
        rb = GetComponent<Rigidbody>();
        ballHeight = transform.position.y;
    }

    void Update()
    {
        if (!touchEnabled)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            swiping = true;
            swipeStart = Input.mousePosition;
        }
        if (swiping && Input.GetMouseButtonUp(0))
        {
            swiping = false;
            Vector3 swipe = Input.mousePosition - swipeStart;
            if (swipe.magnitude >= minDistance)
                Kick(swipe);
        }
    }

    /// <summary>
    /// Length sets the speed between _speedMin and _speedMax (full at _ballControlLimit pixels),
    /// the sideways part of the swipe aims, and its up or down part lifts the ball.
    /// </summary>
    void Kick(Vector3 swipe)
    {
        float power = Mathf.Clamp01(swipe.magnitude / _ballControlLimit);
        float speed = Mathf.Lerp(_speedMin, _speedMax, power);
        float side = swipe.x / swipe.magnitude * factorLeftRight * factorLeftRightMultiply;
        float lift = power * (swipe.y >= 0 ? factorUp : factorDown);
        rb.velocity = new Vector3(side, lift, 1).normalized * speed;
        Debug.Log("Kick: " + rb.velocity);
        disableTouch();
        if (EventShoot != null)
            EventShoot();
    }

    public void reset(float x, float z)
    {
        transform.position = new Vector3(x, ballHeight, z);
        rb.velocity = Vector3.zero;
        postHit = false;
    }

    /// <summary>
    /// A post the kicked ball hits counts in the statistics; on a Palo level it scores the shot.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!touchEnabled && collision.gameObject.tag == "Post")
        {
            DataSaver.instance.poleHits++;
            postHit = true;
        }
    }

    public void SetPlayerPos()
    {
        player.position = new Vector3(transform.position.x, player.position.y, transform.position.z - 1.5f);
    }

    public void enableTouch()
    {
        touchEnabled = true;
        swiping = false;
    }

    public void disableTouch()
    {
        touchEnabled = false;
    }
}
