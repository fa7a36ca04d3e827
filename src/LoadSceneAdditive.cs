using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scenes are all requested in one frame; the first one listed becomes the active scene.
/// </summary>
public class LoadSceneAdditive : MonoBehaviour {

    /// <summary>
    /// An empty array loads nothing and leaves the active scene unchanged.
    /// </summary>
    public string[] Scenes;

    void Awake() {
        StartCoroutine(LoadScenes());
    }

    IEnumerator LoadScenes() {
        // since we are loading additive load scenes here
        if (Scenes.Length > 0) {
            // load first scene immediately, since we dont want overlaps of different scenes
            // so dont use yield here
            SceneManager.LoadScene(Scenes[0], LoadSceneMode.Additive);

            for (int i = 1; i < Scenes.Length; i++) {
                SceneManager.LoadScene(Scenes[i], LoadSceneMode.Additive);
            }

            // wait for end of current frame so the first scene is loaded before it is made active
            yield return null;

            // make the first scene the active scene
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(Scenes[0]));
        }
    }
}
