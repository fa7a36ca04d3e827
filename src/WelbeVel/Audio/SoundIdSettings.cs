/*
 * Clip settings tagged with the id that AudioInfo.GetAudioSettings matches on.
 */
using UnityEngine;

namespace WelbeVel.Audio
{
    [System.Serializable]
    public class SoundIdSettings : SoundClipSettings
    {
        public string id;     
    }
}
