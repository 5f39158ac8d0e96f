/*
 * Plays background music and one-shot interface sounds, and lives across scenes through
 * DontDestroyOnLoad and the static instance. Music cycles through musicClips, and its volume
 * follows GameConfig every frame. Each sound takes the Sound volume just before it plays, on a
 * separate source.
 */
using UnityEngine;

/// <summary>
/// Music and menu sounds, kept across scenes. Music plays at the Music volume, sounds at Sound.
/// </summary>
public class GameMusicPlayer : MonoBehaviour
{
    public static GameMusicPlayer instance;

    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip[] musicClips;
    public AudioClip notEnoughMoneyClip;
    public AudioClip spinRewardClip;
    public AudioClip dailyBonusClip;
    public AudioClip unlockClip;
    public AudioClip buyBoosterClip;
    public AudioClip dragClip;

    /// <summary>
    /// The index starts at -1, so the first NextClip plays clip 0.
    /// </summary>
    int clipIndex = -1;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        NextClip();
    }

    void Update()
    {
        // Follows the options slider.
        musicSource.volume = GameConfig.instance.Music;
    }

    public void NextClip()
    {
        // The index wraps around, so with 3 clips the order is 0, 1, 2, 0. The modulo needs at
        // least one clip.
        clipIndex = (clipIndex + 1) % musicClips.Length;
        musicSource.clip = musicClips[clipIndex];
        musicSource.Play();
    }

    void PlaySound(AudioClip clip)
    {
        // The volume is read at play time, so a slider change applies to the next sound.
        soundSource.volume = GameConfig.instance.Sound;
        soundSource.PlayOneShot(clip);
    }

    public void PlayNotEnoughMoneySound()
    {
        PlaySound(notEnoughMoneyClip);
    }

    public void PlaySpinReward()
    {
        PlaySound(spinRewardClip);
    }

    public void PlayDailyBonusSound()
    {
        PlaySound(dailyBonusClip);
    }

    public void PlayUnlockSound()
    {
        PlaySound(unlockClip);
    }

    public void PlayBuyBoosterSound()
    {
        PlaySound(buyBoosterClip);
    }

    public void PlayDragSound()
    {
        PlaySound(dragClip);
    }
}
