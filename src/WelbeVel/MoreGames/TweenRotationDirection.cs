/*
 * Two rotation directions, CW and CCW; CW is the default value.
 */
namespace WelbeVel.MoreGames
{
    public enum TweenRotationDirection
    {
        CW,
        CCW
    }
}
