/*
 * Ways a button can be changed: disabled, selected or hidden; None is the default.
 */
namespace WelbeVel.UI
{
    public enum ButtonState
    {
        None,
        DisableButton,
        SelectButton,
        HideButton
    }
}
