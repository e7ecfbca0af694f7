/*
 * Hands this object's AudioSource to the SoundController on the object named "GameController" in
 * Awake, as music or effect by isBGM.
 */
using UnityEngine;

public class SoundSender : MonoBehaviour
{
    public bool isBGM;
    private void Awake()
    {
        if (!isBGM)
        {
            GameObject.Find("GameController").GetComponent<SoundController>().GetSE = GetComponent<AudioSource>();

        }
        else
        {
            GameObject.Find("GameController").GetComponent<SoundController>().GetBGMInit = GetComponent<AudioSource>();
        }
    }
}
