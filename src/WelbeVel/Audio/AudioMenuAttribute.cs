/*
 * Property attribute that stores the AudioType passed to it, readable through Soundtype.
 */
using UnityEngine;

namespace WelbeVel.Audio
{
    public class AudioMenuAttribute : PropertyAttribute
    {
        public readonly AudioType Soundtype;
        public AudioMenuAttribute(AudioType soundtype)
        {
            Soundtype = soundtype;
        }
    }
}
