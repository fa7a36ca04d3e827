/*
 * Whether IO is idle, loading or saving; None is the default value.
 */
namespace WelbeVel.IO
{
    public enum IOState
    {
        None,
        Loading,
        Saving
    }
}
