using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine: no objects, no scenes but the game's, empty saves.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Runner.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        GameScenes.Register();
    }

    public virtual void Dispose()
    {
        Runner.Reset();
    }

    protected static void OpenMenu()
    {
        SceneManager.LoadScene(GameScenes.Menu);
        Runner.Step();
    }

    // A new run of the game on the same saves.
    protected static void Restart()
    {
        string saves = Application.persistentDataPath;
        Runner.Reset();
        Application.persistentDataPath = saves;
        GameScenes.Register();
        OpenMenu();
    }

    protected static bool Logged(string text) => Runner.Logs.Exists(l => l.Contains(text));

    // A menu button that makes a choice, clicked.
    protected static void Click(string name, UnityEngine.Events.UnityAction choice)
    {
        var button = new GameObject(name).AddComponent<WelbeVel.UI.UIButton>();
        button.onClick.AddListener(choice);
        UIInput.Click(button.gameObject);
    }
}
