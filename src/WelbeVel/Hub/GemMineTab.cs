namespace WelbeVel.Hub
{
    /// <summary>
    /// Defaults for a mine: how many gems spawn and how long the button stays active.
    /// </summary>
    public class GemMineTab
    {
        // Gem amount spawned
        public int GemAmount = 5;

        // Time the button will be active
        public long MaxHours = 24;
    }
}
