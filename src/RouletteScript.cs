using System.Collections;
using UnityEngine;

public class RouletteScript : MonoBehaviour
{
    /// <summary>
    /// Turns the wheel by speed degrees a frame, slowing to rest over the given seconds.
    /// </summary>
    public IEnumerator Spinning(float speed, int seconds)
    {
        float t = 0;
        while (t < seconds)
        {
            t += Time.deltaTime;
            transform.localEulerAngles += new Vector3(0, 0, Mathf.Lerp(speed, 0, t / seconds));
            yield return null;
        }
    }
}
