/*
 * Damps any collider tagged "Ball" inside this trigger. On entry its velocity is halved and the
 * ghost colliders are switched on. While it stays, one velocity axis is replaced by the parent
 * Rigidbody's, chosen by which side of the net this is. On exit its velocity is divided by three
 * and the ghost colliders are switched off.
 */
using UnityEngine;

public class RedFrenador : MonoBehaviour
{
	public NET_POS netPosition;

	public GameObject[] ghostColliders;

	private void Start()
	{
		for (int i = 0; i < ghostColliders.Length; i++)
		{
			ghostColliders[i].SetActive(false);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Ball"))
		{
			for (int i = 0; i < ghostColliders.Length; i++)
			{
				ghostColliders[i].SetActive(true);
			}
			// A ball entering at 12 units/s leaves this step at 6.
			col.GetComponent<Rigidbody>().velocity /= 2f;
		}
	}

	private void OnTriggerStay(Collider col)
	{
		Vector3 velocity = col.GetComponent<Rigidbody>().velocity;
		if (col.CompareTag("Ball"))
		{
			switch (netPosition)
			{
			case NET_POS.BACK:
				col.GetComponent<Rigidbody>().velocity = new Vector3(velocity.x, velocity.y, GetComponentInParent<Rigidbody>().velocity.z);
				break;
			case NET_POS.LEFT:
			case NET_POS.RIGHT:
				// Side nets halve z on every physics step the ball stays, so z shrinks
				// geometrically.
				col.GetComponent<Rigidbody>().velocity = new Vector3(GetComponentInParent<Rigidbody>().velocity.x, velocity.y, velocity.z / 2f);
				break;
			case NET_POS.TOP:
				col.GetComponent<Rigidbody>().velocity = new Vector3(velocity.x, GetComponentInParent<Rigidbody>().velocity.y, velocity.z);
				break;
			}
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.CompareTag("Ball"))
		{
			for (int i = 0; i < ghostColliders.Length; i++)
			{
				ghostColliders[i].SetActive(false);
			}
			// Combined with entry halving, unchanged speed 12 becomes 6, then 2.
			col.GetComponent<Rigidbody>().velocity /= 3f;
		}
	}

	public enum NET_POS
	{
		TOP,
		BACK,
		LEFT,
		RIGHT
	}
}
