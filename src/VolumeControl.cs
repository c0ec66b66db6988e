/*
 * Routes one AudioSource to a mixer group and runs fades and reverb presets on it. Init caches the
 * source and its current volume as baseVolume, which every fade uses as its full level. PlayEffect
 * runs Init itself when called before Start, which is the case when AudioManager calls it right
 * after creating the object. Fades run as coroutines guarded by flags, so a repeat request is
 * ignored while one of the same kind is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class VolumeControl : AdwancedMonoBehavoir
{
    [HideInInspector]
    public MixingGroup volumeControlChoice;
    private AudioSource thisSource;
    /// <summary>
    /// Captured once in Init; later changes to the source's volume are not seen by the fades.
    /// </summary>
    private float baseVolume = 0;
    /// <summary>
    /// FadeIn and FadeOn share this flag, so either one blocks the other until it finishes.
    /// </summary>
    private bool isFade = false;
    private bool isFadeEnd = false;
    private bool inited = false;

    void Start() 
    {
        if(!inited) 
            Init();
        // An empty filter returns every group, and the index comes from Utility.MixingGroupToInt.
        // The mixer's group order must therefore match that mapping.
        thisSource.outputAudioMixerGroup = AudioManager.instance.AudioSoundCollection.BaseAudioMixer.FindMatchingGroups(string.Empty)[
            Utility.MixingGroupToInt(volumeControlChoice)];
    }

    void Init()
    {
        thisSource = GetComponent<AudioSource>();
        baseVolume = thisSource.volume;
        inited = true;
    }

    public void PlayEffect(AudioEffects[] audioEffects)
    {
        if(!inited)
        {
            Init();
            // After Init sets inited, this recursive call takes the else branch and applies each
            // effect in array order, so a later reverb preset overrides an earlier one.
            PlayEffect(audioEffects);
        }
        else
        {
            foreach (var effect in audioEffects)
            {
                PlayEffect(effect);
            }
        }
    }

    public void PlayEffect(AudioEffects audioEffects)
    {
        if(!inited)
        {
            Init();
            PlayEffect(audioEffects);
        }
        else
        {
            switch (audioEffects)
            {
                case AudioEffects.FadeIn:
                    FadeIn(); 
                    break;
                case AudioEffects.FadeOn:
                    FadeOn();
                    break;
                case AudioEffects.EndFadeOn:
                    EndFadeOn();
                    break;
                case AudioEffects.ReverbOff:
                    SetReverb(AudioReverbPreset.Off);
                    break;
                case AudioEffects.ReverbGeneric:
                    SetReverb(AudioReverbPreset.Generic);
                    break;
                case AudioEffects.ReverbPaddedCell:
                    SetReverb(AudioReverbPreset.PaddedCell);
                    break;
                case AudioEffects.ReverbRoom:
                    SetReverb(AudioReverbPreset.Room);
                    break;
                case AudioEffects.ReverbBathroom:
                    SetReverb(AudioReverbPreset.Bathroom);
                    break;
                case AudioEffects.ReverbLivingroom:
                    SetReverb(AudioReverbPreset.Livingroom);
                    break;
                case AudioEffects.ReverbStoneroom:
                    SetReverb(AudioReverbPreset.Stoneroom);
                    break;
                case AudioEffects.ReverbAuditorium:
                    SetReverb(AudioReverbPreset.Auditorium);
                    break;
                case AudioEffects.ReverbConcerthall:
                    SetReverb(AudioReverbPreset.Concerthall);
                    break;
                case AudioEffects.ReverbCave:
                    SetReverb(AudioReverbPreset.Cave);
                    break;
                case AudioEffects.ReverbArena:
                    SetReverb(AudioReverbPreset.Arena);
                    break;
                case AudioEffects.ReverbHangar:
                    SetReverb(AudioReverbPreset.Hangar);
                    break;
                case AudioEffects.ReverbCarpetedHallway:
                    SetReverb(AudioReverbPreset.CarpetedHallway);
                    break;
                case AudioEffects.ReverbHallway:
                    SetReverb(AudioReverbPreset.Hallway);
                    break;
                case AudioEffects.ReverbStoneCorridor:
                    SetReverb(AudioReverbPreset.StoneCorridor);
                    break;
                case AudioEffects.ReverbAlley:
                    SetReverb(AudioReverbPreset.Alley);
                    break;
                case AudioEffects.ReverbForest:
                    SetReverb(AudioReverbPreset.Forest);
                    break;
                case AudioEffects.ReverbCity:
                    SetReverb(AudioReverbPreset.City);
                    break;
                case AudioEffects.ReverbMountains:
                    SetReverb(AudioReverbPreset.Mountains);
                    break;
                case AudioEffects.ReverbQuarry:
                    SetReverb(AudioReverbPreset.Quarry);
                    break;
                case AudioEffects.ReverbPlain:
                    SetReverb(AudioReverbPreset.Plain);
                    break;
                case AudioEffects.ReverbParkingLot:
                    SetReverb(AudioReverbPreset.ParkingLot);
                    break;
                case AudioEffects.ReverbSewerPipe:
                    SetReverb(AudioReverbPreset.SewerPipe);
                    break;
                case AudioEffects.ReverbUnderwater:
                    SetReverb(AudioReverbPreset.Underwater);
                    break;
                case AudioEffects.ReverbDrugged:
                    SetReverb(AudioReverbPreset.Drugged);
                    break;
                case AudioEffects.ReverbDizzy:
                    SetReverb(AudioReverbPreset.Dizzy);
                    break;
                case AudioEffects.ReverbPsychotic:
                    SetReverb(AudioReverbPreset.Psychotic);
                    break;
                case AudioEffects.ReverbUser:
                    SetReverb(AudioReverbPreset.User);
                    break;
            }
        }
    }

    private void EndFadeOn()
    {
        // Looping sources are skipped because they have no end to fade towards.
        if(thisSource.loop)
            return;
        if(isFadeEnd)
            return;
        StartCoroutine(endFadeOn());
    }

    private void FadeIn()
    {
        if(isFade)
            return;
        StartCoroutine(fadeIn());
    }

    private void FadeOn()
    {
        if(isFade)
            return;
        StartCoroutine(fadeOn());
    }

    private void SetReverb(AudioReverbPreset audioReverbPreset)
    {
        // Expects an AudioReverbFilter on the same object; CreateAudioSource adds one with the Off
        // preset.
        AudioReverbFilter reverb = thisSource.gameObject.GetComponent<AudioReverbFilter>();
        reverb.reverbPreset = audioReverbPreset;
    }

    private IEnumerator fadeIn()
    {
        isFade = true; 
        thisSource.volume = 0;
        // The step is 0.002 per frame, so the fade depends on frame rate. For example, a
        // baseVolume of 1 takes 500 frames, about 8.3 s at 60 fps, and stops just below baseVolume
        // rather than exactly at it.
        float speed = 0.002f;
        for(float i = 0; i < baseVolume; i += speed)
        {
            thisSource.volume = i;
            yield return null;
        }
        isFade = false;
    }

    private IEnumerator fadeOn()
    {
        isFade = true; 
        thisSource.volume = baseVolume;

        float speed = 0.002f;
        // Steps down at the same per-frame rate. The loop ends once i reaches 0 or below, so the
        // last volume written is a small positive value of at most 0.002, not 0.
        for(float i = baseVolume; i > 0; i -= speed)
        {
            thisSource.volume = i;
            yield return null;
        }

        isFade = false;
    }

    private IEnumerator endFadeOn()
    {
        isFadeEnd = true;
        // Starts the fade 2 s before the clip, played at its pitch, ends and reaches 0 at the end.
        // Clips shorter than 2 s give a negative wait, so the fade starts almost at once.
        yield return new WaitForSeconds(thisSource.clip.length / thisSource.pitch - 2);
        // Fades at baseVolume/2 per second, so the fade takes 2 s at any frame rate. For example,
        // a baseVolume of 0.8 drops by 0.4 each second.
        float speed = baseVolume / 2;
        for(float i = baseVolume; i > 0; i -= speed * Time.deltaTime)
        {
            thisSource.volume = i;
            yield return null;
        }
        isFadeEnd = false;
    }
}
