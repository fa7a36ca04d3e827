/*
 * Serializable clip with a playback volume in 0..1, defaulting to 1.
 */
using UnityEngine;

namespace WelbeVel.Audio
{
    [System.Serializable]
    public class SoundClipSettings
    {
        public AudioClip AudioClip;
        [Range(0f, 1f)]
        public float volume = 1;
    }
}
