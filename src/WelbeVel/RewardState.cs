/*
 * Reward progress states; DailyCard lets only the Current card be pressed.
 */
namespace WelbeVel
{
    public enum RewardState
    {
        None,
        Locked,
        UnLocked,
        Collected,
        Current
    }
}
