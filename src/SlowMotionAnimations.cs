using UnityEngine;

/// <summary>
/// Needs an Animator on the same object. The reference is cached in Start.
/// </summary>
public class SlowMotionAnimations : MonoBehaviour
{
    //Where the animator is going to be saved////////////////////////////////
    private Animator animator;

    //Where the animation curve is going to be saved/////////////////////////
    private AnimationCurve curve;

    // Use this for initialization
    void Start()
    {
        //Saving the reference for the animator
        animator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
    }

    /// <summary>
    /// MEtodo para iniciar el pateo
    /// </summary>
    public void StartKick()
    {
    }
}
