/*
 * Plays lobby music and named effects through the AudioSource on its own object, which Awake looks
 * up; callers reach it through the static Instance, also set in Awake, which points at the last
 * one woken. Music replaces the source's clip and restarts it, while an effect plays once without
 * touching that clip.
 */
using UnityEngine;

/// <summary>
/// Lobby sounds on the object's AudioSource: music only while GlobalVariable.musicStatus, effects only
/// while GlobalVariable.soundStatus.
/// </summary>
public class SoundManage : MonoBehaviour
{
    public static SoundManage Instance;

    public AudioClip lobbyBGM;
    public AudioClip matchBGM;
    public AudioClip btnClick;
    public AudioClip btnShortClick;
    public AudioClip btnBack;
    public AudioClip noMoney;
    public AudioClip countDown;
    public AudioClip battleStart;

    private AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayLobbyBGM()
    {
        PlayBGM(lobbyBGM);
    }

    public void PlayMatchBGM()
    {
        PlayBGM(matchBGM);
    }

    public void StopBGM()
    {
        audioSource.Stop();
    }

    public void BtnClick()
    {
        PlayEffect(btnClick);
    }

    public void BtnShortClick()
    {
        PlayEffect(btnShortClick);
    }

    public void BtnBack()
    {
        PlayEffect(btnBack);
    }

    public void NoMoney()
    {
        PlayEffect(noMoney);
    }

    public void CountDown()
    {
        PlayEffect(countDown);
    }

    public void BattleStart()
    {
        PlayEffect(battleStart);
    }

    void PlayBGM(AudioClip clip)
    {
        // With music off the clip stays as it was, and nothing already playing is stopped.
        if (!GlobalVariable.musicStatus) return;
        audioSource.clip = clip;
        audioSource.Play();
    }

    void PlayEffect(AudioClip clip)
    {
        if (GlobalVariable.soundStatus) audioSource.PlayOneShot(clip);
    }
}
