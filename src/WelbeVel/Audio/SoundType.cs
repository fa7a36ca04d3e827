/*
 * Sound categories; GameScenes names the audio mixer's groups from these enum names.
 */
namespace WelbeVel.Audio
{
    public enum SoundType
    {
        FX,
        Music,
        UI
    }
}
