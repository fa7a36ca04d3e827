namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// How a chest is opened: by waiting its WaitTime, or by paying gems for the time left.
    /// </summary>
    public enum UnlockType
    {
        Timer,
        Gems
    }
}
