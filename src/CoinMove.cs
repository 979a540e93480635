/*
 * Flies a coin toward Target each frame while shrinking it toward 60% of the target's scale, then
 * pays PointsToGive into coins once on arrival and grows while fading out.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinMove : MonoBehaviour
{
    public Transform Target;
    public float speed;
    public int PointsToGive;
	private bool reached;

    void Start()
    {
        speed += UnityEngine.Random.Range(4, 9);
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);
        transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.6f, speed * Time.deltaTime);
        // MoveTowards lands exactly on the target, so equality works; reached limits the payout to
        // one frame.
        if (transform.position == Target.transform.position && !reached)
        {
            DataSaver.instance.coins += PointsToGive;
            TopBarControl.UpdateTopBar();
            Destroy(gameObject, 1f); 
            reached = true;
        }
		if(reached)
        {
            transform.localScale *= 1.1f;
            GetComponent<Image>().color = new Vector4(255, 255, 255, GetComponent<Image>().color.a - 0.05f);
        }
    }
}
