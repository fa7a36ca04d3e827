namespace WelbeVel.UI
{
    /// <summary>
    /// Implemented by components on a menu that want to know when it opens or closes.
    /// </summary>
    public interface IMenuStateHandler
    {
        void OnMenuState(MenuState state);
    }
}
