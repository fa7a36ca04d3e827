// The start: does Unity's part for the game's scripts. It registers the scenes that GameScenes builds,
// loads scene 0, runs the player loop for the seconds given (default 8) and prints the Debug log.
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityStandIn;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 8f;
        Runner.Reset();
        GameScenes.Register();
        SceneManager.LoadScene(0);
        Runner.RunSeconds(seconds);
        foreach (string line in Runner.Logs)
            Console.WriteLine(line);
        Console.WriteLine("Active scene after " + seconds + " s: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
