/*
 * Shows a simulated loading screen on start. When it finishes, the callback unloads the scene
 * named by levelName, releases unused assets and hides the screen.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.LoadingScreen;
using UnityEngine.SceneManagement;

public class StartFakeLoading : MonoBehaviour 
{
	public string levelName = "FakeLoading";
	
	void Start () 
	{
		Singleton<LoadingScreen>.Instance.LoadFake(UnloadLevel, true);
	}

	private void UnloadLevel()
	{
		Debug.Log("StartFakeLoading - UnLoadLevel");

		SceneManager.UnloadSceneAsync(levelName);
		Resources.UnloadUnusedAssets();
		Singleton<LoadingScreen>.Instance.HideLoadingScreen();
	}
}
