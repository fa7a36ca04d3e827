/*
 * Animates a label by adding one, two and then three dots to its starting text, two seconds apart,
 * and repeating forever.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class LoadingText : MonoBehaviour
{
    public float waitTime = 3.0f;
    public Text textComponent;
    protected string text;

    public void Start()
    {
        // The starting text is captured once, so the dots never pile up.
        text = textComponent.text;
        StartCoroutine(loadingTextEffect(2.0f));
    }

    private IEnumerator loadingTextEffect(float waitTime)
    {
        textComponent.text = text + ".";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "..";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "...";
        yield return new WaitForSeconds(waitTime);
        // A fresh coroutine starts just as this one ends, which keeps the cycle going.
        StartCoroutine(loadingTextEffect(2.0f));
    }
}
