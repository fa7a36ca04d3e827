/*
 * Puts a localized hint on a text label each time the object is enabled, sometimes the ad hint
 * instead. The chance of the ad hint grows with each plain tip shown in a row.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenTips : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// The array length sets how many "Tip n" localization keys OnEnable picks from; GetTip returns
    /// these English strings directly.
    /// </summary>
    private static string[] Tips =
    {
        "You get a Daily Reward and a Daily Spin every time you log in on a new day!",
        "You can double your reward in the Result Screen by watching a video ad!",
        "You can buy a custom flag for your tank!",
        "You can get Assist Weapons by buying them in the shop, or picking them up in the game.",
        "Endless mode lets you fight an unlimited amount of enemies and places your score on a leaderboard.",
        "Starter packs are available for purchase to boost new players.",
        "Each Mission has 3 difficulties. A new difficulty is unlocked after completing a whole Episode."
    };

    private int adCounter;
    /// <summary>
    /// Shared by all instances and skipped by both picking loops, but only GetTip updates it.
    /// </summary>
    private static int lastTip = -1;

    private void OnEnable()
    {
        string currentTip = string.Empty;
        // Random.Range(0,100) gives 0 to 99, so with adCounter at 0 the ad shows 1 time in 100. At
        // 1 it shows 34 times in 100, at 2 it shows 67 times, and at 3 it always shows.
        if (Random.Range(0,100) <= 33 * adCounter)
        {
            adCounter = 0;
            currentTip = ScriptLocalization.Get("Loading Screen Tips/Tip Ad"); // Ad
        }
        else
        {
            adCounter++;
            int ran = -1;
            while(ran == -1 || ran == lastTip)
            {
                ran = Random.Range(0, Tips.Length);
            }
            currentTip = ScriptLocalization.Get("Loading Screen Tips/Tip " + ran); // Random tip
        }

        text.text = currentTip;
    }

    public static string GetTip()
    {
        int ran = -1;
        while (ran == -1 || ran == lastTip)
        {
            ran = Random.Range(0, Tips.Length);
        }

        lastTip = ran;

        return Tips[ran];
    }
}
