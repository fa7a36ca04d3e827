using UnityEngine;
using UnityEngine.SceneManagement; //Note! Important "using UnityEngine.SceneManagement;" for all methods for working with scenes

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    /// <summary>
    /// Only the first loader survives. Any later one destroys its own GameObject before it can
    /// replace Instance.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(Instance);
    }

    // Use string array for create list scenes
    public void LoadScenes(string[] _scenes, bool _loadFirstSceneAdditive = false) {
        // load first scene
        // if need, you can load any scene
        SceneManager.LoadSceneAsync(_scenes[0], _loadFirstSceneAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

        // load other scenes
        for (int i = 1; i < _scenes.Length; i++) {
            // Every scene after the first is additive so it stacks on the first. _scenes must hold
            // at least one name, because index 0 is read unconditionally.
            SceneManager.LoadSceneAsync(_scenes[i], LoadSceneMode.Additive);
        }
    }
}
