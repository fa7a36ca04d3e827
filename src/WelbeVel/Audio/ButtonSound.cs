/*
 * Asset holding a clip and volume for click, up, down, enter and exit, plus the SoundType channel
 * they play on, which is UI by default.
 */
using UnityEngine;

namespace WelbeVel.Audio
{
    public class ButtonSound : ScriptableObject
    {
        public SoundType SoundType = SoundType.UI;
        public SoundClipSettings OnClick;
        public SoundClipSettings OnUp;
        public SoundClipSettings OnDown;
        public SoundClipSettings OnEnter;
        public SoundClipSettings OnExit;
    }
}
