/*
 * On Awake, plays the object's AudioSource at the configured sound volume. Nothing plays when
 * there is no source or the level is 0 or below.
 */
using UnityEngine;

public class PlayAudioSourceOnAwake : MonoBehaviour
{
    AudioSource au;

    void Awake()
    {
        au = GetComponent<AudioSource>();
        if(au != null && GameConfig.instance.Sound > 0)
        {
            au.volume = GameConfig.instance.Sound;
            au.Play();
        }
    }
}
