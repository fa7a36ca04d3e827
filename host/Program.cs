// The start: does Unity's part for the game's scripts. It registers the scenes that GameScenes builds,
// loads scene 0, runs the player loop for the seconds given (default 8) and prints the Debug log.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using BattleShip.IAP;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using UnityStandIn;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 8f;
        Runner.Reset();
        GameScenes.Register();
        // The store's asset: one gold pack, so the store starts up as it would with the game's products.
        var gold = ScriptableObject.CreateInstance<IAPCurrencyProduct>();
        gold.ID = "gold";
        gold.GlobalPlatformId = "gold";
        gold.Amount = 500;
        var iap = ScriptableObject.CreateInstance<IAPInfo>();
        iap.IAPProducts = new IAPProduct[] { gold };
        Runner.RegisterResource("WelbeVel/" + IAPInfo.FileName, iap);
        SceneManager.LoadScene(0);
        Runner.RunSeconds(seconds);
        foreach (string line in Runner.Logs)
            Console.WriteLine(line);
        Console.WriteLine("Active scene after " + seconds + " s: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
