/*
 * Drives the startup screen through three states, with the state machine updated every frame. The
 * logo phase fills the slider to 0.6 over logoTime. Next, the default scene loads in the
 * background with activation held back, while the slider covers 0.6 to 1. Finally, activation is
 * allowed. Google Play Games sign-in can also be started alongside the load.
 */
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Analytics;

public class Initialization : MonoBehaviour {
    public enum State {
        ShowLogo,
        LoadScene,
        StartScene
    }

    public const int DEFAULT_SCENE_INDEX = 1;

    public float logoTime;
    public Slider slider;

    private float loadCounter;

    private AsyncOperation async;

    public UnityEvent onAuthenticate;

    public bool StartGooglePlayGames;

    private StateMachine<State> state;

    void Awake() {
        state = new StateMachine<State>(this);
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
    }

    private void Update() {
        state.Update();
    }

    void Start() {
        state.SetState(State.ShowLogo, false);
        AnalyticsManager.CreateScreen("Game Started Up");
    }

    void Update_ShowLogo() {
        loadCounter += Time.deltaTime;
        if (slider != null) {
            // At half of logoTime the slider reads 0.3, because the logo phase only covers the
            // first 60 percent of the bar.
            slider.value = loadCounter/logoTime*0.6f;
        }

        if (loadCounter > logoTime) {
            state.SetState(State.LoadScene, false);
        }
    }

    void Begin_LoadScene() {
        if (StartGooglePlayGames) {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(b => {
                if (b) {
                    onAuthenticate.Invoke();
                }
            });
        }

        async = SceneManager.LoadSceneAsync(DEFAULT_SCENE_INDEX);
        // Holding activation keeps the loaded scene from replacing this one until Begin_StartScene
        // releases it.
        async.allowSceneActivation = false;

        StartCoroutine(LoadSceneByIndex());
    }

    IEnumerator LoadSceneByIndex() {
        // With activation held, Unity's load progress stops at 0.9, so the loop waits for 0.85
        // rather than 1. A progress of 0.5 maps to 0.6 + 0.2 = 0.8 on the slider.
        while (async.progress < 0.85f) {
            float p = 0.6f + async.progress*0.4f;
            if (slider != null) {
                slider.value = p;
            }

            yield return null;
        }

        state.SetState(State.StartScene, false);
    }

    void Begin_StartScene() {
        if (slider != null) {
            slider.value = 1;
        }

        async.allowSceneActivation = true;
    }
}
