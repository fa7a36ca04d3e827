/*
 * A state whose Enter hides the assigned screen. SetScreen can swap the screen later, and a null
 * screen makes Enter do nothing.
 */
using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Impl;

public class HideState : StateBase
{
    private IScreen _screen;

    public HideState(IScreen screen)
    {
        SetScreen(screen);
    }

    public void SetScreen(IScreen screen)
    {
        _screen = screen;
    }

    public override void Enter()
    {
        if (_screen != null)
        {
            _screen.Hide();
        }
    }
}
