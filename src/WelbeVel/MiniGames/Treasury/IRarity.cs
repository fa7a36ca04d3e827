/*
 * Contract exposing an integer rarity and an integer weight.
 */
namespace WelbeVel.MiniGames.Treasury
{
    public interface IRarity
    {
        int Rarity { get; }
        int Weight { get; }
    }
}
