/*
 * Plays named sounds from an AudioSoundCollection. Each play builds a fresh GameObject carrying an
 * AudioSource, VolumeControl, AudioSourceType and reverb filter, and registers it in
 * instacesOfAudio under its instance ID. Non-looping sounds are scheduled for removal after clip
 * length divided by pitch, plus any delay. The Stop methods remove entries through the same
 * destroy coroutine. The volume fields are pushed to the mixer in Start and again every Update,
 * converted to decibels as log10 times 38. AudioSoundCollection must be assigned before Start,
 * because the mixer and the sound list are both read from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

public class AudioManager : StaticMonoBehavoir<AudioManager>
{
    [Header("Volume Control")]
    [SerializeField] [Range(0, 1)] public float masterVolume = 1;
    [SerializeField] [Range(0, 1)] public float musicVolume = 1;
    [SerializeField] [Range(0, 1)] public float sfxVolume = 1;
    [SerializeField] [Range(0, 1)] public float ambVolume = 1;
    [SerializeField] [Range(0, 1)] public float uiVolume = 1;

#region Getter
    public float MasterVolume { get { return masterVolume; } }
    public float MusicVolume { get { return musicVolume; } }
    public float SfxVolume { get { return sfxVolume; } }
    public float AmbVolume { get { return ambVolume; } }
    public float UiVolume { get { return uiVolume; } }
#endregion
    /// <summary>
    /// Maps a GameObject's instance ID to that object. CreateAudioSource adds entries, and only the
    /// destroy coroutine removes them.
    /// </summary>
    Dictionary<int, GameObject> instacesOfAudio = new Dictionary<int, GameObject>();

    public AudioSoundCollection AudioSoundCollection;

    /// <summary>
    /// Rebuilt as a new array on every read, so callers get a snapshot that later dictionary
    /// changes do not alter.
    /// </summary>
    private GameObject[] instacesOfAudioGameObjects
    {
        get {
            List<GameObject> result = new List<GameObject>();
            foreach (KeyValuePair<int, GameObject> entry in instacesOfAudio)
            {
                result.Add(entry.Value);
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Applies the serialized field values to the mixer once; Update then repeats the same calls
    /// every frame.
    /// </summary>
    void Start()
    {
        // The registry is not replaced here, so sounds played before this Start stay registered.
        SetMasterVolume(masterVolume);
        SetVolume(musicVolume, MixingGroup.MusicGroup);
        SetVolume(sfxVolume, MixingGroup.SFXGroup);
        SetVolume(ambVolume, MixingGroup.Ambience);
        SetVolume(uiVolume, MixingGroup.Ui);
    }

    /// <summary>
    /// SetMasterVolume and SetVolume write the value back into the same field, so each frame the
    /// current field value simply round-trips to the mixer.
    /// </summary>
    void Update()
    {
        SetMasterVolume(masterVolume);
        SetVolume(musicVolume, MixingGroup.MusicGroup);
        SetVolume(sfxVolume, MixingGroup.SFXGroup);
        SetVolume(ambVolume, MixingGroup.Ambience);
        SetVolume(uiVolume, MixingGroup.Ui);
    }

    /// <summary>
    /// Non-looping sounds are destroyed once the clip has played at its pitch. Looping sounds stay
    /// until a Stop method removes them.
    /// </summary>
    public void Play(string soundName)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        audioSource.Play();
        // Lifetime is clip length over pitch. For example, a 3 s clip at pitch 1.5 is removed
        // after 2 s, plus the 0.01 s margin added in destroy.
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), audioSource.clip.length / audioSource.pitch);
    }

    public void PlayWithEffect(string soundName, AudioEffects audioEffects)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        audioSource.Play();
        // VolumeControl's Start has not run yet at this point, so PlayEffect calls Init itself and
        // captures the volume just set from the AudioSound as its base.
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), audioSource.clip.length / audioSource.pitch);
    }

    public void PlayWithEffects(string soundName, AudioEffects[] audioEffects)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        audioSource.Play();
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), audioSource.clip.length / audioSource.pitch);
    }

    public void PlayWithEffectDelayed(string soundName, AudioEffects audioEffects, float delayTime)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        audioSource.PlayDelayed(delayTime);
        // The effect starts now, not when the delayed playback begins, so a fade runs through the
        // delay period.
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    public void PlayWithEffectsDelayed(string soundName, AudioEffects[] audioEffects, float delayTime)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        audioSource.PlayDelayed(delayTime);
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    /// <summary>
    /// The out parameter hands back the spawned object. For a non-looping sound, the caller's
    /// reference points to a destroyed object once the timer elapses.
    /// </summary>
    public void PlayWithEffectDelayed(string soundName, AudioEffects audioEffects, float delayTime, out GameObject obj)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        obj = audioSource.gameObject;
        audioSource.PlayDelayed(delayTime);
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    public void PlayWithEffectsDelayed(string soundName, AudioEffects[] audioEffects, float delayTime, out GameObject obj)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        VolumeControl volumeControl = audioSource.gameObject.GetComponent<VolumeControl>();
        obj = audioSource.gameObject;
        audioSource.PlayDelayed(delayTime);
        volumeControl.PlayEffect(audioEffects);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    public void Play(string soundName, out GameObject obj)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        obj = audioSource.gameObject;
        audioSource.Play();
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), audioSource.clip.length / audioSource.pitch);
    }

    public void PlayDelayed(string soundName, float delayTime)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        audioSource.PlayDelayed(delayTime);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    public void PlayDelayed(string soundName, float delayTime , out GameObject obj)
    {
        AudioSound audioSound = GetAudioSound(soundName);
        AudioSource audioSource = CreateAudioSource(audioSound);
        obj = audioSource.gameObject;
        audioSource.PlayDelayed(delayTime);
        if(!audioSound.loop)
            Destroy(audioSource.gameObject.GetInstanceID(), delayTime + audioSource.clip.length / audioSource.pitch);
    }

    public void StopFirstTargetAudioSource()
    {
        // The early return keeps First() from being called on an empty sequence.
        if(instacesOfAudio.Count == 0)
            return;

        AudioSource[] audioSources = instacesOfAudioGameObjects.GetFromGameObjects<AudioSource>();
        // A zero timer still waits 0.01 s inside destroy before the object is removed.
        Destroy(audioSources.First().gameObject.GetInstanceID());
    }

    public void StopAllSounds()
    {
        if(instacesOfAudio.Count == 0)
            return;

        AudioSourceType[] audioSourceTypes = instacesOfAudioGameObjects.GetFromGameObjects<AudioSourceType>();
        foreach (var audio in audioSourceTypes)
        {
            // Filters on the AudioSourceType copied from AudioSound.audioType, not on the mixing
            // group, so Music entries survive this call.
            if (audio.audioType == AudioType.Sound)
            {
                Destroy(audio.gameObject.GetInstanceID());
            }
        }
    }

    public void StopAllMusic()
    {
        if(instacesOfAudio.Count == 0)
            return;

        AudioSourceType[] audioSourceTypes = instacesOfAudioGameObjects.GetFromGameObjects<AudioSourceType>();
        foreach (var audio in audioSourceTypes)
        {
            if (audio.audioType == AudioType.Music)
            {
                Destroy(audio.gameObject.GetInstanceID());
            }
        }
    }

    public void SetMasterVolume(float value)
    {
        var newVal = value;
        // Clamps to 0.001 because log10(0) is negative infinity. For example, 0.001 gives -114 dB,
        // 0.5 gives about -11.4 dB, and 1 gives 0 dB. The field keeps the raw value.
        if(value <= 0.000f)
        {
            newVal = 0.001f;
        }

        masterVolume = value;
        // "masterVol" must exist as an exposed parameter on BaseAudioMixer for this call to have
        // an effect.
        AudioSoundCollection.BaseAudioMixer.SetFloat("masterVol", Mathf.Log10(newVal) * 38f);
    }

    public void SetVolume(float value, MixingGroup choice)
    {
        string mixerGroup;
        float newVal;

        // Any value at or below 0.02, not just 0, jumps straight to the 0.001 floor, which is -114
        // dB.
        if(value <= 0.02f)
        {
            newVal = 0.001f;
        }
        else
        {
            newVal = value;
        }

        switch (choice)
        {
            case MixingGroup.MusicGroup:
                mixerGroup = "musicVol";
                musicVolume = value;
                break;
            case MixingGroup.SFXGroup:
                mixerGroup = "sfxVol";
                sfxVolume = value;
                break;
            case MixingGroup.Ambience:
                mixerGroup = "ambVol";
                ambVolume = value;
                break;
            case MixingGroup.Ui:
                mixerGroup = "uiVol";
                uiVolume = value;
                break;
            // An unlisted group writes to the music mixer parameter but stores the value in no
            // field.
            default:
                mixerGroup = "musicVol";
                break;
        }

        AudioSoundCollection.BaseAudioMixer.SetFloat(mixerGroup, Mathf.Log10(newVal) * 38f);
    }

    /// <summary>
    /// These int overloads only start the coroutine. The Destroy(obj) call inside destroy takes a
    /// GameObject, so it resolves to Unity's Object.Destroy instead.
    /// </summary>
    void Destroy(int id)
    {
        StartCoroutine(destroy(id, 0f));
    }

    void Destroy(int id, float timer)
    {
        StartCoroutine(destroy(id, timer));
    }

    /// <summary>
    /// Waits the timer plus 0.01 s, then removes the registry entry and destroys the object. A
    /// negative timer counts as 0. With an empty registry it waits one frame and then finds nothing
    /// to do.
    /// </summary>
    IEnumerator destroy(int id, float timer)
    {
        if(instacesOfAudio.Count == 0)
            yield return null;

        float time = 0;
        
        if(timer > 0)
            time = timer;

        foreach (KeyValuePair<int, GameObject> item in instacesOfAudio)
        {
            if (id == item.Key)
            {
                yield return new WaitForSeconds(time + 0.01f);
                try
                { 
                    // The indexer throws if another call already removed this ID during the wait,
                    // for example a Stop method followed by the timed removal. The catch turns
                    // that into a warning.
                    GameObject obj = instacesOfAudio[id];
                    instacesOfAudio.Remove(id);
                    Destroy(obj);
                    break;
                }
                catch (System.Exception e)
                {
                    IDebuger.Print(DebugType.Warring, e.Message);
                    break;
                }
            }
        }
    }

    AudioSource CreateAudioSource(AudioSound audioSound)
    {
        GameObject obj = new GameObject(audioSound.name);

        AudioSource audioSource = obj.AddComponent<AudioSource>();

        VolumeControl volumeControl = obj.AddComponent<VolumeControl>();
        AudioSourceType sourceType = obj.AddComponent<AudioSourceType>();
        var reverb = obj.AddComponent<AudioReverbFilter>();
        reverb.reverbPreset = AudioReverbPreset.Off;

        sourceType.audioType = audioSound.audioType;
        volumeControl.volumeControlChoice = audioSound.mixingGroup;

        audioSource.gameObject.name = audioSound.name;
        audioSource.volume = audioSound.volume;
        audioSource.pitch = audioSound.pitch;
        audioSource.loop = audioSound.loop;

        if(audioSound.use3D)
        {
            // A spatialBlend of 1 makes the source fully 3D, positioned by its transform; 0 makes
            // it plain 2D.
            audioSource.spatialBlend = 1;
        }
        else
        {
            audioSource.spatialBlend = 0;
        }

        audioSource.dopplerLevel = audioSound.dopplerLevel;
        audioSource.spread = audioSound.spread;
        audioSource.rolloffMode = audioSound.rolloffMode;
        audioSource.minDistance = audioSound.minRange;
        audioSource.maxDistance = audioSound.maxRange;

        if(audioSource.rolloffMode == AudioRolloffMode.Custom)
        {
            // The curve is only applied in Custom mode; the other rolloff modes ignore
            // rolloffCurve.
            audioSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, audioSound.rolloffCurve);
        }

        // The object is registered before its clip is assigned, so every object built here is in
        // the registry by the time the caller plays it.
        instacesOfAudio.Add(obj.GetInstanceID(), obj);

        if(audioSound.useVariation)
        {
            // Unity's integer Random.Range excludes its maximum, hence the +1. For example,
            // countOfVariations 3 yields 1, 2 or 3. Values outside 1 to 5 fall through to varOne.
            int variation = UnityEngine.Random.Range(1, audioSound.audioSoundVariation.countOfVariations + 1);
            switch (variation)
            {
                case 1:
                    audioSource.clip = audioSound.audioSoundVariation.varOne;
                break;
                case 2:
                    audioSource.clip = audioSound.audioSoundVariation.varTwo;
                break;
                case 3:
                    audioSource.clip = audioSound.audioSoundVariation.varThree;
                break;
                case 4:
                    audioSource.clip = audioSound.audioSoundVariation.varFour;
                break;
                case 5:
                    audioSource.clip = audioSound.audioSoundVariation.varFive;
                break;
                default:
                    audioSource.clip = audioSound.audioSoundVariation.varOne;
                break;
            }
        }
        else
        {
            audioSource.clip = audioSound.clip;
        }
        return audioSource;
    }

    AudioSound GetAudioSound(string name)
    {
        // An unmatched name falls back to the first entry, and an empty list throws here. On
        // duplicate names, the first match wins.
        AudioSound result = AudioSoundCollection.AudioSounds[0];
        foreach (var audioSound in AudioSoundCollection.AudioSounds)
        {
            if(audioSound.name == name)
            {
                result = audioSound;
                break;
            }
        }

        return result;
    }

    public void SetDefault()
    {
        // Only the fields change here; the mixer picks up the new values on the next Update.
        masterVolume = 1;
        sfxVolume = 1;
        musicVolume = 1;
        ambVolume = 1;
        uiVolume = 1;
    }
}

[System.Serializable]
public class AudioSound
{
    public MixingGroup mixingGroup;
    public AudioType audioType;
    public string name;
    public AudioClip clip;
    public AudioSoundVariation audioSoundVariation;
    [Range(0, 1)]
    public float volume;
    
    [Range(.1f, 3f)]
    public float pitch;
    public bool use3D = false;
    public bool loop;
    public bool useVariation = false;
    [Range(0.0f, 5f)]
    public float dopplerLevel = 1f;
    [Range(0f, 360f)]
    public int spread = 0;
    public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
    [Range(1f, 100f)]
    public float minRange = 1f;
    [Range(1f, 100f)]
    public float maxRange = 2f;
    public AnimationCurve rolloffCurve;

    public AudioSound()
    {
        mixingGroup = MixingGroup.MusicGroup;
        audioType = AudioType.Music;
        volume = 1;
        pitch = 1;
        loop = false;
        // The default curve falls from full volume at distance 0 to silence at the far end; it is
        // used only when rolloffMode is Custom.
        rolloffCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1,0));

    }
}
