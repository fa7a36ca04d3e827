/*
 * Drives the start-up scene (build index 0) frame by frame and checks that the splash bar fills
 * before the menu scene (index 1) opens, and that onAuthenticate fires once only when sign-in
 * succeeds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class StartUpTests : EngineTest
{
    [Fact]
    public void SplashFillsTheBarAndOpensTheMenuOnlyWhenFull()
    {
        SceneManager.LoadScene(0);
        Initialization init = Object.FindObjectOfType<Initialization>();
        Slider slider = init.slider;

        Runner.RunSeconds(init.logoTime);
        // After logoTime seconds the bar sits just below 0.6 and scene 0 is still active, so the
        // menu waits for the bar.
        Assert.InRange(slider.value, 0.58f, 0.6f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        float barWhenMenuOpened = -1;
        Assert.True(Runner.RunUntil(() =>
        {
            // Sampled on every step, so the last value is the bar as it stood when scene 1 became
            // active.
            barWhenMenuOpened = slider.value;
            return SceneManager.GetActiveScene().buildIndex == 1;
        }, 5f));
        Assert.Equal(1f, barWhenMenuOpened);
        // The engine's == reports a destroyed object as null, so this shows the Initialization
        // went away with its scene.
        Assert.True(init == null);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SignInRaisesOnAuthenticateOnlyOnSuccess(bool signInSucceeds)
    {
        Social.SignInSucceeds = signInSucceeds;
        SceneManager.LoadScene(0);
        int authenticated = 0;
        Object.FindObjectOfType<Initialization>().onAuthenticate.AddListener(() => authenticated++);

        Runner.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 10f);

        Assert.Equal(signInSucceeds ? 1 : 0, authenticated);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}
