using WelbeVel.InfoScreens.Api;
using WelbeVel.States.Api;
using WelbeVel.States.Impl;

/// <summary>
/// A state whose Enter shows its screen. SetScreen can swap the screen later, and a null screen
/// makes Enter do nothing.
/// </summary>
public class ShowState : StateBase 
{
    private IScreen _screen;

    public ShowState(IScreen screen)
    {
        SetScreen(screen);
    }

    public void SetScreen(IScreen screen)
    {
        _screen = screen;
    }

    public override void Enter()
    {
        if(_screen != null)
        {
            _screen.Show();
        }
    }
}
