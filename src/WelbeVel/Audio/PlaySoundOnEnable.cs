/*
 * Plays one clip from AudioClips through the attached AudioSource whenever the object is enabled,
 * optionally after Delay seconds. Clips are chosen in turn or at random, and pitch and volume can
 * be randomized within their MinMax ranges. The source is routed to the AudioManager mixer group
 * for SoundType. With DisableOnComplete, the object deactivates itself once the clip's length has
 * elapsed.
 */
using UnityEngine;

namespace WelbeVel.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class PlaySoundOnEnable : MonoBehaviour
    {

        public SoundType SoundType;
        public PlayType PlayType;
       
        [Space]
        public float Delay = 0;
        public bool DisableOnComplete = false;
        [Space]
        public MinMax RandomPitch;
        public MinMax RandomVolume;
        [Space]
        public AudioClip[] AudioClips;

        protected AudioSource _audioSource;
        /// <summary>
        /// Index of the next clip for InOrder, wrapping to 0 after the last clip.
        /// </summary>
        protected int _orderCount;


        protected virtual void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            _audioSource.outputAudioMixerGroup = Singleton<AudioManager>.Instance.GetAudioMixerGroup(SoundType);
        }

        protected virtual void OnEnable()
        {
            if (Delay == 0)
                PlaySound();
            else
                Invoke("PlaySound", Delay);
        }




        protected virtual void PlaySound()
        {
            if (AudioClips.Length == 0)
               return;

            AudioClip t = null;

            switch (PlayType)
            {
                case PlayType.InOrder:
                    t = AudioClips[_orderCount];
                    _orderCount = (int)Mathf.Repeat(_orderCount + 1, AudioClips.Length);
                    break;
                case PlayType.Random:
                    // Scales a 0..1 random value by the clip count and caps the result at the last
                    // index: with 3 clips, 0.9 gives 2.7, which rounds to 3 and is capped to 2.
                    int i = Mathf.Min(Mathf.RoundToInt(UnityEngine.Random.value * AudioClips.Length), AudioClips.Length - 1);
                    t = AudioClips[i];
                    break;
            }


            // Randomized pitch and volume stay on the source until a later play changes them.
            if (RandomPitch.Enable)
            {
                _audioSource.pitch = UnityEngine.Random.Range(RandomPitch.Min, RandomPitch.Max);
            }

            if (RandomVolume.Enable)
            {
                _audioSource.volume = UnityEngine.Random.Range(RandomVolume.Min, RandomVolume.Max);
            }

            _audioSource.PlayOneShot(t);

            if (DisableOnComplete)
            Invoke("OnComplete", t.length);

        }

        protected virtual void OnComplete()
        {
            gameObject.SetActive(false);
        }
    }
}
