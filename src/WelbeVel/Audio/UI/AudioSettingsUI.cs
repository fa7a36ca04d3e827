/*
 * Binds volume sliders to AudioManager channels. Enabling sets each slider from the stored volume
 * and listens for changes, and disabling saves all volumes. A change applies the slider's value to
 * its channel and plays an optional preview clip, throttled by AudioClipDelay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Audio.UI
{

    public class AudioSettingsUI : MonoBehaviour
    {
        [System.Serializable]
        public class AudioSlider
        {
            public SoundType SoundType;
            public Slider Slider;
            public AudioClip AudioClip;
            public float AudioClipDelay = 0.1f;
            [HideInInspector]
            public float time;
        }

        public AudioSlider[] AudioSliders;




        protected virtual void OnDisable()
        {
            Singleton<AudioManager>.Instance.Save();
        }

        protected virtual void OnEnable()
        {
            for (int i = 0; i < AudioSliders.Length; i++)
            {
                AudioSlider t = AudioSliders[i];
                if (t.Slider == null)
                    continue;
                t.Slider.value = Singleton<AudioManager>.Instance.GetVolume(t.SoundType);
                // temp gives each listener its own slider index; the value argument is not used,
                // because OnValueChanged reads Slider.value.
                int temp = i;
                t.Slider.onValueChanged.AddListener((a) => { OnValueChanged(i, temp); });
            }
        }

        protected virtual void OnValueChanged(float value, int index)
        {
            AudioSlider t = AudioSliders[index];
            Singleton<AudioManager>.Instance.SetVolume(t.SoundType, t.Slider.value);

            if (t.AudioClip == null)
                return;


            // Skips the preview if the last one played within AudioClipDelay: with a delay of 0.1
            // and the last play at 5.0, nothing plays until Time.time passes 5.1.
            if (t.time + t.AudioClipDelay >= Time.time)
                return;


            Singleton<AudioManager>.Instance.PlayOneShot(t.AudioClip,1,t.SoundType,1f);
            t.time = Time.time;
        }
    }
}
