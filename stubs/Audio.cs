// Stand-in for Unity's audio (UnityEngine, UnityEngine.Audio): not the real thing. Playing is
// bookkeeping only: no sound device is used; the mixer keeps its exposed parameters and groups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

    public enum AudioReverbPreset
    {
        Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar,
        CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe,
        Underwater, Drugged, Dizzy, Psychotic, User
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => (float)samples / frequency;

        /// <summary>
        /// The stream argument is ignored here and the clip holds no sample data; in Unity it marks
        /// a clip whose samples are produced on the fly.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        readonly Dictionary<AudioSourceCurveType, AnimationCurve> curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        bool playing;
        double startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Playing from its (delayed) start until the clip ends, or until stopped when looping.</summary>
        public bool isPlaying => playing && StandIn.time >= startTime - 1e-6 && (loop || clip == null || StandIn.time < startTime + clip.length / Math.Abs(pitch));

        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = StandIn.time + delay;
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) => curves[type] = curve;
        public AnimationCurve GetCustomCurve(AudioSourceCurveType type) => curves.TryGetValue(type, out var curve) ? curve : null;
    }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>Made by the host with StandIn.CreateAudioMixer; SetFloat works on exposed parameters only.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters;
        readonly AudioMixerGroup[] groups;

        internal AudioMixer(string name, string[] groupPaths, string[] exposedParameters)
        {
            this.name = name;
            groups = groupPaths.Select(p => new AudioMixerGroup { name = p, audioMixer = this }).ToArray();
            // Every exposed parameter starts at 0 here, whereas in Unity it starts at the value
            // set in the mixer asset.
            parameters = exposedParameters.ToDictionary(p => p, p => 0f);
        }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name))
                return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

        /// <summary>Groups whose path contains subPath, in the mixer's order; an empty string gives all.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
    }
}
