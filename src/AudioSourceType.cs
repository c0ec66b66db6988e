/*
 * Tags a spawned audio object as music or sound, so AudioManager's StopAllSounds and StopAllMusic
 * can filter by that type.
 */
using UnityEngine;

public class AudioSourceType : AdwancedMonoBehavoir 
{
    [HideInInspector]
    public AudioType audioType;
    [HideInInspector]
    public AudioSource audioSource;

    public AudioSourceType(AudioType type)
    {
        audioType = type;
    }

    void Start() 
    {
        audioSource = GetComponent<AudioSource>();
    }

    public AudioType GetAudioType()
    {
        return audioType;
    }
}
