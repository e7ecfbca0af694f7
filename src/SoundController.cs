/*
 * Keeps a background track and a list of effect sources in step with two UI toggles and persists
 * both settings in PlayerPrefs. Awake reads the saved states and mutes effect sources; the music
 * state is applied only once a track is handed in through GetBGMInit, which also wires the
 * toggles. GetBGM and Restore switch between the current and previous track, and GetSE adds
 * sources later under the current mute state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    public Toggle bgm;
    public Toggle se;

    public List<AudioSource> seSounds;
    public GameObject[] soundInGameObjects;
    
    private bool  bgmOn;
    private bool  seOn;
    private AudioSource previousBGM;
    private AudioSource bgmAudio;

    private void Awake()
    {
        // A missing key reads 0, so both settings start off on first launch.
        bgmOn = PlayerPrefs.GetInt("BGM") > 0;
        seOn = PlayerPrefs.GetInt("SE") > 0;
        se.isOn = seOn;

        foreach (GameObject obj in soundInGameObjects)
        {
            foreach (AudioSource source in obj.GetComponents<AudioSource>())
            {
                seSounds.Add(source);
            }
        }

        IsSE(seOn);
    }

    /// <summary>
    /// Toggle-driven overloads also save the setting and play the button sound; the bool overloads
    /// only apply a state.
    /// </summary>
    public void IsBGM(Toggle bgm)
    {
        this.bgmOn = bgm.isOn;
        if (this.bgmOn)
        {
            this.bgmAudio.Play();
        }
        else
        {
            this.bgmAudio.Stop();
        }
        ButtonSoundPlay();
        PlayerPrefs.SetInt("BGM", this.bgmOn ? 1 : 0);
    }

    private void IsBGM(bool init)
    {
        this.bgmOn = init;
        if (this.bgmOn)
        {
            this.bgmAudio.Play();
        }
        else
        {
            this.bgmAudio.Stop();
        }
    }

    public void IsSE(Toggle se)
    {
        this.seOn = se.isOn;
        foreach (AudioSource source in seSounds)
        {
            source.mute = !this.seOn;
        }
        PlayerPrefs.SetInt("SE", this.seOn ? 1 : 0);
        ButtonSoundPlay();
    }

    private void IsSE(bool init)
    {
        this.seOn = init;
        foreach (AudioSource source in seSounds)
        {
            source.mute = !this.seOn;
        }
    }

    public AudioSource GetBGMInit
    {
        set
        {
            bgmAudio = value;
            bgm.isOn = bgmOn;
            IsBGM(bgmOn);
            // Syncing bgm.isOn above happens before these listeners exist, so that first sync
            // neither saves nor plays the button sound.
            se.onValueChanged.AddListener(a =>
            {
                IsSE(se);
            });
            bgm.onValueChanged.AddListener(a =>
            {
                IsBGM(bgm);
            });
        }
    }

    public AudioSource GetBGM
    {
        set
        {
            // The replaced track becomes previousBGM so Restore can return to it.
            if (this.bgmAudio != null)
            {
                previousBGM = bgmAudio;
                this.bgmAudio.Stop();
            }
            bgmAudio = value;
            IsBGM(bgm.isOn);
        }
    }

    public void Restore()
    {
        AudioSource temp = null;
        if (this.bgmAudio != null)
        {
            // Swaps current and previous, so a second Restore switches back to the replaced track.
            temp = bgmAudio;
            this.bgmAudio.Stop();
        }
        bgmAudio = previousBGM;
        previousBGM = temp;
        IsBGM(this.bgm.isOn);
    }

    public AudioSource GetSE
    {
        set
        {
            seSounds.Add(value);
            // A late source gets the same mute state as those already listed.
            seSounds[seSounds.Count - 1].mute = !this.seOn;
        }
    }

    public void ButtonSoundPlay()
    {
        if (this.seOn)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
