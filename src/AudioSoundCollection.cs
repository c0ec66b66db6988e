/*
 * A ScriptableObject asset that gives AudioManager its mixer, whose exposed volume parameters it
 * sets, and the sound list it searches by name, falling back to the first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "AudioSounds", menuName = "Audio/Create Audio Sounds Collection", order = 1)]
public class AudioSoundCollection : ScriptableObject
{
    public AudioMixer BaseAudioMixer;
    [SerializeField] public List<AudioSound> AudioSounds = new List<AudioSound>();
    public float masterMaxVolume = 1f;
    public float musicMaxVolume = 1f;
    public float sfxMaxVolume = 1f;
    public float ambienceMaxVolume = 1f;
    public float uiMaxVolume = 1f;
}
