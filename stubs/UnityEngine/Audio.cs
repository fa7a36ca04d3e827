// Stand-in for UnityEngine's audio: AudioSource play state over unscaled time, AudioClip, AudioListener and the UnityEngine.Audio mixer; nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioClip : Object
    {
        // Settable here (read-only in Unity) so the host and tests can give placeholder clips a length.
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] float? _playStart;
        [NonSerialized] float _oneShotsEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool bypassListenerEffects { get; set; }
        public float spatialBlend { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Duration(AudioClip c) => c.length / Mathf.Abs(pitch);

        public bool isPlaying =>
            (_playStart.HasValue && (loop || Time.unscaledTime < _playStart.Value + Duration(clip))) || Time.unscaledTime < _oneShotsEnd;

        public void Play() => _playStart = clip == null ? null : Time.unscaledTime;

        public void Stop()
        {
            _playStart = null;
            _oneShotsEnd = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) _oneShotsEnd = Math.Max(_oneShotsEnd, Time.unscaledTime + Duration(clip));
        }

        void OnEnable() { if (playOnAwake) Play(); }

        void OnDisable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        // Not Unity API (mixers are assets there): the host makes a mixer with the groups its asset has.
        public AudioMixer(params string[] groupNames)
        {
            foreach (var n in groupNames) _groups.Add(new AudioMixerGroup { name = n });
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) => _groups.FindAll(g => g.name.Contains(subPath)).ToArray();

        /// <summary>
        /// Any name is stored here and true is always returned. Unity instead returns false when
        /// the mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        /// <summary>
        /// Only values set earlier are found here. Unity also answers for an exposed parameter that
        /// was never set.
        /// </summary>
        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}
