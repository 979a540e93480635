/*
 * Plays each clip on the attached AudioSource, with pitch 0.25, 0.35, then 0.4 for the first three
 * calls; later calls keep 0.4.
 */
using UnityEngine;

public class SoundSplashManager : MonoBehaviour
{

    int soundsPlayed;
    public void PlaySound(AudioClip myClip)
    {
         if (soundsPlayed == 0)
        {
            GetComponent<AudioSource>().pitch = 0.25f;
        }
        if (soundsPlayed == 1)
        {
            GetComponent<AudioSource>().pitch = 0.35f;
        }
        if (soundsPlayed == 2)
        {
            GetComponent<AudioSource>().pitch = 0.4f;
        }



            soundsPlayed++;
        GetComponent<AudioSource>().clip = myClip;
        GetComponent<AudioSource>().Play();
    }

}
