/*
 * Plain data pairing a scene name with sound clip settings.
 */
namespace WelbeVel.Audio
{

    public class SceneAudio 
    {
        public string SceneName;
        public SoundIdSettings[] AudioSettings;
    }
}
