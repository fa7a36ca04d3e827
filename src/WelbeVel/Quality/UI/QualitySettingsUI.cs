/*
 * Binds two sliders to QualityManager. On enable it shows the stored values and starts listening.
 * Each change writes the new value and plays a UI click. On disable it stops listening and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Quality.UI
{
    public class QualitySettingsUI : MonoBehaviour
    {
        public Slider AntiAliasingSilder;
        public Slider TextureQuality;

        public AudioClip ButtonSound;

        protected virtual void OnEnable()
        {
            if(AntiAliasingSilder != null)
            {
                // Assigned before the listener is added, so showing the stored value neither
                // writes it back nor plays the sound.
                AntiAliasingSilder.value = QualityManager.AntiAliasing;
                AntiAliasingSilder.onValueChanged.AddListener(OnAntiAliasingSilderChanged);
            }

            if (TextureQuality != null)
            {
                // The slider runs opposite to the texture limit: with a maxValue of 3, a stored
                // limit of 0 (full size) shows as 3, and a limit of 3 shows as 0.
                TextureQuality.value = Mathf.Abs(Mathf.RoundToInt(QualityManager.TextureQuality) - Mathf.RoundToInt(TextureQuality.maxValue));
                TextureQuality.onValueChanged.AddListener(OnTextureQualityChanged);
            }
        }

        protected virtual void OnDisable()
        {
            if (AntiAliasingSilder != null)
            {
                AntiAliasingSilder.onValueChanged.RemoveListener(OnAntiAliasingSilderChanged);
            }
            if (TextureQuality != null)
            {
                TextureQuality.onValueChanged.RemoveListener(OnTextureQualityChanged);
            }

            // Saves on every disable, whether or not a value changed.
            QualityManager.Save();
        }

        protected void OnAntiAliasingSilderChanged(float value)
        {
            QualityManager.AntiAliasing = Mathf.RoundToInt(value);

            AudioManager.Instance.PlayOneShot(ButtonSound, 1, SoundType.UI, 1);
        }

        protected void OnTextureQualityChanged(float value)
        {
            // Reverses the mapping from OnEnable: slider value 1 with a maxValue of 3 sets a limit
            // of 2.
            QualityManager.TextureQuality = Mathf.Abs(Mathf.RoundToInt(value) - Mathf.RoundToInt(TextureQuality.maxValue));

            AudioManager.Instance.PlayOneShot(ButtonSound, 1, SoundType.UI, 1);
        }

    }
}
