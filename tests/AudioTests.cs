/*
 * Exercises the AudioManager through a scene host. Each test starts a scene, plays sounds by name
 * through the manager or the console, advances time with Frames and Seconds, and then finds the
 * spawned sound objects by name. The assertions pin down several observable rules: the mixer group
 * and effect components a sound gets, when one-shot sounds are destroyed given their length, delay
 * and pitch, how fades step the volume each frame, which stop calls remove which kind of sound,
 * and how linear volumes become mixer decibels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : SceneTest
{
    class EarlyPlayer : MonoBehaviour
    {
        void Awake() => AudioManager.instance.Play("Click");
    }

    [Fact]
    public void PlayBuildsRoutesAndDestroysTheSoundObject()
    {
        Start();
        OpenConsole();
        Command("playsound Click");
        var click = Find("Click");
        var source = click.GetComponent<AudioSource>();

        Assert.True(source.isPlaying);
        Assert.Equal(0, source.spatialBlend);
        Assert.Equal(AudioType.Sound, click.GetComponent<AudioSourceType>().audioType);
        Assert.Equal(AudioReverbPreset.Off, click.GetComponent<AudioReverbFilter>().reverbPreset);
        Assert.Equal("Master/SFX", source.outputAudioMixerGroup.name);
        Assert.Null(source.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
        // A plain Click lives about half a second: it is still present after 0.45 s and gone by
        // 0.55 s.
        Seconds(0.45f);
        Assert.NotNull(Find("Click"));
        Seconds(0.1f);
        Assert.Null(Find("Click"));

        // Halving this entry's pitch doubles the Click's lifetime to about one second, present at
        // 0.95 s and gone by 1.05 s, so the destroy time scales inversely with pitch.
        AudioManager.instance.AudioSoundCollection.AudioSounds[1].pitch = 0.5f;
        AudioManager.instance.Play("Click");
        Seconds(0.95f);
        Assert.NotNull(Find("Click"));
        Seconds(0.1f);
        Assert.Null(Find("Click"));

        AudioManager.instance.Play("Nothing like it");
        Frames();
        Assert.Equal("Master/Music", Find("Theme").GetComponent<AudioSource>().outputAudioMixerGroup.name);
        // Unlike the one-shot sounds, the theme is still playing after five seconds.
        Seconds(5);
        Assert.True(Find("Theme").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SoundPlayedBeforeTheManagerStartsIsStillDestroyed()
    {
        // EarlyPlayer's Awake calls Play while the scene is still being woken, before any Start
        // has run, and that sound must still be removed within half a second.
        Start(() => new GameObject("Early").AddComponent<EarlyPlayer>());
        Assert.NotNull(Find("Click"));
        Seconds(0.5f);
        Assert.Null(Find("Click"));
    }

    [Fact]
    public void VariationsPickOneOfTheCountedClips()
    {
        Start();
        // A fixed seed makes the 30 random picks repeatable, so the check that all three step
        // clips appear is deterministic.
        Random.InitState(3);
        var picked = Enumerable.Range(0, 30).Select(_ =>
        {
            AudioManager.instance.Play("Step", out GameObject step);
            return step.GetComponent<AudioSource>();
        }).ToList();

        Assert.Equal(new[] { "step1", "step2", "step3" }, picked.Select(s => s.clip.name).Distinct().OrderBy(n => n));
        Assert.All(picked, s => Assert.Equal(1, s.spatialBlend));
        Assert.NotNull(picked[0].GetCustomCurve(AudioSourceCurveType.CustomRolloff));
    }

    [Fact]
    public void DelayedPlayStartsLateAndIsDestroyedAfterDelayAndLength()
    {
        Start();
        AudioManager.instance.PlayDelayed("Click", 1f, out GameObject click);
        AudioManager.instance.PlayWithEffectDelayed("Click", AudioEffects.ReverbCave, 1f, out GameObject cave);
        var source = click.GetComponent<AudioSource>();

        // With a one-second delay the source is silent at 0.9 s and playing at 1.1 s; by 1.6 s
        // both objects are gone, after the delay plus the roughly half-second Click.
        Seconds(0.9f);
        Assert.False(source.isPlaying);
        Seconds(0.2f);
        Assert.True(source.isPlaying);
        Assert.Equal(AudioReverbPreset.Cave, cave.GetComponent<AudioReverbFilter>().reverbPreset);
        Seconds(0.5f);
        // This relies on UnityEngine.Object equality, which treats a destroyed object as null;
        // Assert.Null would test the reference itself.
        Assert.True(click == null);
        Assert.True(cave == null);
    }

    [Fact]
    public void FadesStepTheVolumeEachFrame()
    {
        Start();
        AudioManager.instance.PlayWithEffect("Click", AudioEffects.FadeIn);
        var fadeIn = Find("Click").GetComponent<AudioSource>();
        Frames(10);
        // Ten frames of FadeIn raise the volume to 0.02, and ten frames of the fade-out below
        // lower it to 0.98, so both move 0.002 per frame at the default frame time.
        Assert.Equal(0.02f, fadeIn.volume, 3);

        AudioManager.instance.PlayWithEffects("Theme", new[] { AudioEffects.FadeOn, AudioEffects.EndFadeOn, AudioEffects.ReverbHallway });
        var theme = Find("Theme").GetComponent<AudioSource>();
        Frames(10);
        Assert.Equal(0.98f, theme.volume, 3);
        Assert.Equal(AudioReverbPreset.Hallway, theme.GetComponent<AudioReverbFilter>().reverbPreset);

        AudioManager.instance.PlayDelayed("Click", 0, out GameObject click);
        var source = click.GetComponent<AudioSource>();
        click.GetComponent<VolumeControl>().PlayEffect(AudioEffects.EndFadeOn);
        click.GetComponent<VolumeControl>().PlayEffect(AudioEffects.EndFadeOn);
        Frames(2);
        // Requesting EndFadeOn twice still lowers the volume by only 1/120 over two frames, so the
        // second request does not speed up the fade.
        Assert.Equal(1 - 1 / 120f, source.volume, 3);

        AudioManager.instance.AudioSoundCollection.AudioSounds[0].loop = false;
        AudioManager.instance.PlayWithEffectDelayed("Theme", AudioEffects.EndFadeOn, 0, out GameObject endingTheme);
        var ending = endingTheme.GetComponent<AudioSource>();
        Seconds(3.9f);
        Assert.InRange(ending.volume, 0.01f, 0.06f);
    }

    [Fact]
    public void StopsRemoveOnlyTheirKind()
    {
        Start();
        AudioManager.instance.Play("Theme");
        AudioManager.instance.Play("Click");
        AudioManager.instance.Play("Step");
        AudioManager.instance.StopAllSounds();
        // Stopped objects are destroyed only at the end of a frame, so a frame runs before the
        // checks.
        Frames();
        Assert.NotNull(Find("Theme"));
        Assert.Null(Find("Click"));
        Assert.Null(Find("Step"));

        AudioManager.instance.Play("Click");
        AudioManager.instance.StopAllMusic();
        Frames();
        Assert.Null(Find("Theme"));
        Assert.NotNull(Find("Click"));
        AudioManager.instance.StopFirstTargetAudioSource();
        Frames();
        Assert.Null(Find("Click"));
    }

    [Fact]
    public void VolumesWriteDecibelsAndKeepRawValues()
    {
        Start();
        AudioManager.instance.SetMasterVolume(0);
        AudioManager.instance.SetVolume(0.02f, MixingGroup.Ambience);
        AudioManager.instance.SetVolume(0.25f, MixingGroup.SFXGroup);
        // Both 0 and 0.02 map to the same -114 dB floor, and halving from 0.5 to 0.25 doubles the
        // level from -11.44 to -22.88 dB.
        Assert.Equal(-114f, MixerValue("masterVol"), 2);
        Assert.Equal(-114f, MixerValue("ambVol"), 2);
        Assert.Equal(-22.88f, MixerValue("sfxVol"), 2);
        Assert.Equal(0.02f, AudioManager.instance.AmbVolume);

        AudioManager.instance.uiVolume = 0.5f;
        Frames();
        Assert.Equal(-11.44f, MixerValue("uiVol"), 2);
        AudioManager.instance.SetDefault();
        Assert.Equal(1, AudioManager.instance.SfxVolume);
        Frames();
        Assert.Equal(0, MixerValue("sfxVol"), 3);
    }
}
