// What the game's scenes hold, as their scene files would: the objects, components and the serialized
// field values that the scripts read. Scenes not built here load as empty scenes.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class GameScenes
{
    public const string Menu = "GUI";

    public static void Register()
    {
        Runner.RegisterScene("Initialization", 0, BuildInitialization);
        Runner.RegisterScene(Menu, 1, BuildMenu);
    }

    /// <summary>
    /// Creates an inactive object, lets the caller add and set its components, then activates it,
    /// so that Awake sees the set values as it would after a scene load.
    /// </summary>
    public static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent);
        setup(go);
        go.SetActive(true);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static void BuildInitialization()
    {
        Build("Initialization", go =>
        {
            Slider slider = Add<Slider>(new GameObject("Slider"));
            Add<Initialization>(go, i =>
            {
                i.logoTime = 2f;
                i.slider = slider;
                i.StartGooglePlayGames = true;
            });
        });
    }

    static void BuildMenu()
    {
    }
}
