// The start: does Unity's part for the game's scripts. It registers the scenes that GameScenes builds,
// points the time and connectivity hosts at the local TimeServer, loads scene 0, runs the player loop for the seconds given (default 8) and prints the Debug log.
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityStandIn;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.TimeTools;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 8f;
        using var timeServer = new TimeServer();
        ServerTimeChecker.HostName = "127.0.0.1";
        ServerTimeChecker.Port = timeServer.DaytimePort;
        ServerTimeChecker.ConnectivityUrl = DailyRewardService.ConnectivityUrl = timeServer.PageUrl;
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
