/*
 * Lists two message kinds, Okay and YesNo, whose underlying values are 0 and 1.
 */
namespace WelbeVel.UI
{
    public enum MessageType
    {
        Okay,
        YesNo
    }
}
