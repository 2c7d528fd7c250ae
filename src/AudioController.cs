/*
 * Keeps one audio source alive across scenes and uses it for the music and for effect clips picked
 * from an indexed clip array. It also keeps the mute state in step with two on/off icons and with
 * PlayerPrefs under "Mute". Awake keeps the first instance and destroys later copies. After a
 * scene loads, LoadImage finds the icons again by name, restores mute from prefs and wires the
 * music button to ChangeSound. ChangeSound flips isMute, and SaveMute applies it to the source and
 * stores it as 1 or 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    private static AudioController instance = null;
    public GameObject soundOn;
    public GameObject soundOff;
    public AudioSource sound;
    /// <summary>
    /// Index order the play methods rely on: 0 click, 1 win, 2 to 4 one to three stars, 5 coin
    /// drop, 6 game over; a shorter array throws on the missing indices.
    /// </summary>
    public AudioClip[] listAudioClip;
    /// <summary>
    /// Integer form of isMute as stored in prefs: 1 muted, 0 sound on.
    /// </summary>
    private int mute;
    private bool isMute;

    public static AudioController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // The first instance survives scene loads; later copies destroy themselves in Awake, which
        // runs before any Start in the scene, so Instance is set when HomeController starts.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void SoundOn()
    {
        soundOff.gameObject.SetActive(false);
        soundOn.gameObject.SetActive(true);
        isMute = false;
    }

    void SoundOff()
    {
        soundOff.gameObject.SetActive(true);
        soundOn.gameObject.SetActive(false);
        isMute = true;
    }

    /// <summary>
    /// The click is played first, and then the flipped state is shown on the icons and saved by
    /// SaveMute.
    /// </summary>
    public void ChangeSound()
    {
        ButtonClick();
        if (isMute)
        {
            Debug.Log(1);
            SoundOn();
        }
        else
        {
            Debug.Log(0);
            SoundOff();
        }

        SaveMute(isMute);
    }

    public void SaveMute(bool isMuteSet)
    {
        sound.mute = isMuteSet;
        if (isMuteSet)
        {
            mute = 1;
        }
        else
        {
            mute = 0;
        }

        PlayerPrefs.SetInt("Mute", mute);
    }

    public void MusicPlay()
    {
        sound.Play();
    }

    public void ButtonClick()
    {
        sound.PlayOneShot(listAudioClip[0]);
    }

    public void Win()
    {
        sound.PlayOneShot(listAudioClip[1]);
    }

    /// <summary>
    /// Plays the win clip seven times, waiting a random 0.4 to 0.5 s after each one.
    /// </summary>
    IEnumerator WinCo()
    {
        for (int i = 0; i < 7; i++)
        {
            sound.PlayOneShot(listAudioClip[1]);
            yield return new WaitForSeconds(Random.Range(0.4f, 0.5f));
        }
    }

    public void OneStar()
    {
        sound.PlayOneShot(listAudioClip[2]);
    }

    public void TwoStar()
    {
        sound.PlayOneShot(listAudioClip[3]);
    }

    public void ThreeStar()
    {
        sound.PlayOneShot(listAudioClip[4]);
    }

    public void CoinDrop()
    {
        sound.PlayOneShot(listAudioClip[5]);
    }

    public void GameOver()
    {
        sound.PlayOneShot(listAudioClip[6]);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so SoundOffAu, SoundOnAu and "Button Music"
    /// must be active in the loaded scene; a missing one yields null and the next SetActive or
    /// GetComponent throws.
    /// </summary>
    public void LoadImage()
    {
        soundOff = GameObject.Find("SoundOffAu");
        soundOn = GameObject.Find("SoundOnAu");
        // With no saved value this reads 0, so a first run starts with sound on.
        mute = PlayerPrefs.GetInt("Mute", 0);
        if (mute == 1)
        {
            isMute = true;
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }
        else
        {
            isMute = false;
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }

        sound.mute = isMute;


        // Each call adds another listener, so two calls on the same button would make one click
        // toggle twice.
        GameObject.Find("Button Music").GetComponent<Button>().onClick.AddListener(ChangeSound);
    }
}
