/*
 * Playback order in the audio code: in sequence or at random; InOrder is default.
 */
namespace WelbeVel.Audio
{
    public enum PlayType
    {
        InOrder,
        Random
    }
}
