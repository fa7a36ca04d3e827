/*
 * Singleton that plays music and sound effects through one lazily created AudioSource per
 * SoundType, each routed to the AudioMixer group named after that type. Clips are looked up by id
 * in the AudioInfo asset loaded in Awake. Channel volumes live in AudioVolumes, keyed by SoundType
 * name, and are pushed to mixer parameters of the same name; the master volume drives
 * AudioListener.volume. Both are stored in PlayerPrefs by Save and restored by Load, which Start
 * runs only when MasterMixer is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace WelbeVel.Audio
{
    public class AudioManager : Singleton<AudioManager>
    {
        public const string FileName = "Audio";
        public const string SavePath = "Assets/Resources/WelbeVel/";

        /// <summary>
        /// Filled lazily by GetAudioSources; entries whose GameObject was destroyed are recreated
        /// on next use.
        /// </summary>
        private Dictionary<SoundType, AudioSource> AudioSources = new Dictionary<SoundType, AudioSource>();
        /// <summary>
        /// One entry per channel name, with Volume in 0..1; Load replaces the whole list.
        /// </summary>
        public List<AudioVolume> AudioVolumes = new List<AudioVolume>();
        public AudioMixer MasterMixer;
        AudioInfo AudioInfo;
        /// <summary>
        /// The master volume last set, returned by GetMasterVolume and written by Save.
        /// </summary>
        float masterVolumes = 1;

        [Serializable]
        public class AudioVolume
        {
            public string Name;
            public float Volume = 1f;
        }

        protected override void Awake()
        {
            base.Awake();
            AudioInfo = LoadAudioInfo();
        }
        protected void Start()
        {
            // Without a mixer, saved volumes are not loaded and AudioVolumes keeps its serialized
            // contents.
            if (MasterMixer == null)
            {
                Debug.LogWarning("--------Unable To Load MasterMixer-----------");
                return;
            }

            Load();
        }


         
        public static AudioInfo LoadAudioInfo()
        {
            
            // Loads Resources/WelbeVel/Audio. When no such asset exists, an empty instance is
            // used, so lookups return empty lists.
            return (AudioInfo)Resources.Load($"WelbeVel/{FileName}") ?? ScriptableObject.CreateInstance<AudioInfo>();
        }

        /// <summary>
        /// Creates a non-spatial 2D source on a new GameObject named after the channel, with
        /// effects and reverb bypassed. Its output is the first mixer group matching the name, or
        /// none when there is no mixer.
        /// </summary>
        protected virtual AudioSource CreateAudioAudioSource(string name)
        {
            AudioSource aud = new GameObject(name+"_Audio") { transform = { localPosition = Vector3.zero } }.AddComponent<AudioSource>();
            aud.playOnAwake = false;
            aud.bypassEffects = true;
            aud.bypassReverbZones = true;
            aud.bypassListenerEffects = true;
            aud.spatialBlend = 0;
            aud.outputAudioMixerGroup = MasterMixer != null ? MasterMixer.FindMatchingGroups(name)[0] : null;
            return aud;
        }


        /// <summary>
        /// The name must match an exposed mixer parameter. The 0..1 volume goes through an ease-out
        /// curve and is then mapped between -80 and 0: 0.5 becomes 1 - 0.5^4 = 0.9375, which maps
        /// to -5, while 0 gives -80 and 1 gives 0.
        /// </summary>
        protected void SetVolumeInMixer(string name, float volume)
        {
            volume = EaseOut(volume, 0, 1, 1);
            if (MasterMixer != null)
                MasterMixer.SetFloat(name, Mathf.Lerp(-80, 0, volume));
        }
    

        /// <summary>
        /// Quartic ease-out returning b + c * (1 - (t/d - 1)^4); it rises steeply near t = 0 and
        /// flattens toward t = d.
        /// </summary>
        protected float EaseOut(float t, float b, float c, float d)
        {
            float _c = -c;
            t = (t / d) - 1;
            return (_c * ((t)*t*t*t - 1) + b);

        }

        /// <summary>
        /// Clamps to 0..1 and applies only to channels already in AudioVolumes; unknown names are
        /// ignored.
        /// </summary>
        protected void SetVolume(string name, float volume)
        {
            volume = Mathf.Clamp01(volume);
            AudioVolume audioVolume = AudioVolumes.Find((AudioVolume v) => v.Name == name);
            if (audioVolume != null)
            {
                audioVolume.Volume = volume;
                SetVolumeInMixer(audioVolume.Name, audioVolume.Volume);
            }
        }



        /// <summary>
        /// Not clamped; the value goes straight to AudioListener.volume.
        /// </summary>
        protected void SetMasterVolume(float volume)
        {
            masterVolumes = volume;
            AudioListener.volume = volume;
        }


        /// <summary>
        /// Get AudioMixerGroup
        /// </summary>
        /// <param name="soundType"></param>
        /// <returns></returns>
        public AudioMixerGroup GetAudioMixerGroup(SoundType soundType)
        {
            // Returns the first group whose path matches the type name.
            if (MasterMixer != null)
                return MasterMixer.FindMatchingGroups(soundType.ToString())[0];

            return null;
        }

        /// <summary>
        /// get the master volume
        /// </summary>
        /// <returns></returns>
        public float GetMasterVolume()
        {
            return masterVolumes;
        }


        /// <summary>
        /// Get the chanel volume
        /// </summary>
        /// <param name="soundType"></param>
        /// <returns></returns>
        public float GetVolume(SoundType soundType)
        {
            // Returns 1 when the channel has no entry.
            return AudioVolumes.Find((AudioVolume a) => a.Name == soundType.ToString())?.Volume ?? 1;
        }


        /// <summary>
        /// set the volume for chanel;
        /// </summary>
        /// <param name="soundType"></param>
        /// <param name="volume"></param>
        public void SetVolume(SoundType soundType, float volume)
        {
            SetVolume(soundType.ToString(), volume);
        }



        /// <summary>
        /// Picks one of the clips registered under id at random, playing it at the given volume
        /// rather than the entry's own. Random.Range with int bounds excludes the upper bound, so
        /// the index runs 0..Count-1. Nothing plays when the id is unknown.
        /// </summary>
        public void PlayMusic(string id, float volume)
        {
            List<SoundIdSettings> t = GetAudioSettings(id, SoundType.Music);
            if (t.Count != 0)
            {
                int i = Mathf.RoundToInt(UnityEngine.Random.Range(0, t.Count));
                PlayMusic(t[i].AudioClip, volume);
            }
        }

        /// <summary>
        /// Same random pick, but the chosen entry's stored volume is used.
        /// </summary>
        public void PlayMusic(string id)
        {
            List<SoundIdSettings> t = GetAudioSettings(id, SoundType.Music);
            if (t.Count != 0)
            {
                int i = Mathf.RoundToInt(UnityEngine.Random.Range(0, t.Count));
                PlayMusic(t[i]);
            }
        }

        public void PlayMusic(SoundIdSettings audioSettings)
        {
            PlayMusic(audioSettings.AudioClip,audioSettings.volume);
        }

        /// <summary>
        /// A request for the clip already assigned returns without touching playback, even after
        /// StopMusic, since the clip stays assigned. Any other clip replaces it and loops.
        /// </summary>
        public void PlayMusic(AudioClip clip, float volume = 1f)
        {
            AudioSource audio = GetAudioSources(SoundType.Music);
            if (audio.clip == clip)
                return;
            audio.volume = volume;
            audio.clip = clip;
            audio.loop = true;
            audio.Play();
        }

        public void StopMusic()
        {
            GetAudioSources(SoundType.Music).Stop();
        }


        /// <summary>
        /// Stops every active AudioSource found in the scene, not only the manager's own; with
        /// ignoreMusic the music channel keeps playing. Looking up the music source creates it if
        /// it does not exist yet.
        /// </summary>
        public void StopAllSounds(bool ignoreMusic = false)
        {
            AudioSource[] a = FindObjectsOfType<AudioSource>();
            AudioSource     m = GetAudioSources(SoundType.Music);
            foreach (var item in a)
            {
                if (item == m && ignoreMusic)
                    continue;

                item.Stop();
            }
        }


        /// <summary>
        /// Picks a random clip with an index from 0 to Length-1.
        /// </summary>
        public void PlayRandomOneShot(AudioClip[] audioClip, float volume = 1f, SoundType soundType = SoundType.FX)
        {
            int i = Mathf.RoundToInt(UnityEngine.Random.Range(0, audioClip.Length));
            PlayOneShot(audioClip[i],volume,soundType);
        }

        public void PlayOneShot(string id, SoundType soundType = SoundType.FX)
        {
            List<SoundIdSettings> t = GetAudioSettings(id, soundType);
            if (t.Count != 0)
            {
                int i = Mathf.RoundToInt(UnityEngine.Random.Range(0, t.Count));
                PlayOneShot(t[i],soundType);
            }
        }

        public void PlayOneShot(SoundIdSettings audioSettings, SoundType soundType = SoundType.FX)
        {
            if (audioSettings == null || AudioSources == null)
                return;

            GetAudioSources(soundType).PlayOneShot(audioSettings.AudioClip, audioSettings.volume);
        }
        public void PlayOneShot(SoundClipSettings soundClipSettings, SoundType soundType)
        {
            if (soundClipSettings == null || AudioSources == null)
                return;

            GetAudioSources(soundType).PlayOneShot(soundClipSettings.AudioClip, soundClipSettings.volume);
        }

        /// <summary>
        /// The pitch stays set on the shared channel source and affects later one-shots on that
        /// channel.
        /// </summary>
        public void PlayOneShot(AudioClip audioClip, float volume = 1f, SoundType soundType = SoundType.FX, float pitch = 1f)
        {
            if (audioClip == null)
                return;

            if (AudioSources == null)
                return;

            AudioSource a = GetAudioSources(soundType);
            if (a != null)
            {
                a.pitch = pitch;
                a.PlayOneShot(audioClip, volume);
            }
        }


        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType = SoundType.FX)
        {
            return AudioInfo.GetAudioSettings(id, soundType);
        }

        /// <summary>
        /// Returns the channel's source, creating it on first use. The null check also catches a
        /// source whose GameObject Unity has destroyed, and that source is replaced.
        /// </summary>
        public AudioSource GetAudioSources(SoundType soundType)
        {
            AudioSource aud = null;
            if (AudioSources.ContainsKey(soundType))
            {
                aud = AudioSources[soundType];
                if (aud == null)
                {
                    aud = CreateAudioAudioSource(soundType.ToString()); ;
                    AudioSources[soundType] = aud;
                }

                return aud;
            }

            aud = CreateAudioAudioSource(soundType.ToString()); ;
            AudioSources.Add(soundType, aud);

            return aud;
        }



        /// <summary>
        /// Destroys the GameObjects created for the channel sources.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (AudioSources != null)
            {
                foreach (var item in AudioSources)
                {
                    if (item.Value != null)
                        Destroy(item.Value.gameObject);
                }
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        public virtual void Save()
        {

            // Channel volumes are written only when the list is non-empty; otherwise the
            // previously saved string is kept.
            PlayerPrefs.SetFloat("MasterVolumes", masterVolumes);
            if (AudioVolumes.Count != 0)
            {
                PlayerPrefs.SetString("AudioVolumes", Serialize.SerializeToString.XmlSerializeToString(AudioVolumes));
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Load Data
        /// </summary>
        public virtual void Load()
        {
            // The master volume defaults to 1. When no saved list deserializes, or the list is
            // empty, one entry per SoundType at volume 1 is used; every entry is then pushed to
            // the mixer.
            masterVolumes = PlayerPrefs.GetFloat("MasterVolumes", 1f);
            SetMasterVolume(masterVolumes);
            AudioVolumes = Serialize.SerializeToString.XmlDeserializeFromString<List<AudioVolume>>(PlayerPrefs.GetString("AudioVolumes", string.Empty)) ?? CreateDefaultAudioVolumes();

            if (AudioVolumes.Count == 0)
                AudioVolumes = CreateDefaultAudioVolumes();

            foreach (var item in AudioVolumes)
                SetVolumeInMixer(item.Name, item.Volume);


        }


        /// <summary>
        /// Each entry keeps AudioVolume's default Volume of 1.
        /// </summary>
        protected virtual List<AudioVolume> CreateDefaultAudioVolumes()
        {
            List<AudioVolume> t = new List<AudioVolume>();
            string[] names = Enum.GetNames(typeof(SoundType));
            for (int i = 0; i < names.Length; i++)
            {
                AudioVolume p = new AudioVolume();
                p.Name = names[i];
                t.Add(p);
            }

            return t;
        }
    }
}
