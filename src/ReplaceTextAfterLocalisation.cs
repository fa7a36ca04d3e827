/*
 * Replaces ReplaceText with ReplaceWith in the Text on this object after localisation.
 * OnTextLocalised starts a coroutine that waits for the end of the frame, so the localised text is
 * in place before the replacement runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class ReplaceTextAfterLocalisation : MonoBehaviour {

    public enum TextPosition
    {
        AfterText,
        BeforeText
    }

    public string ReplaceText = String.Empty;
    public string ReplaceWith = String.Empty;

    private Text text;

    void OnEnable()
    {
        GetText();
    }

    void GetText()
    {
        text = GetComponent<Text>();
    }

    public void OnTextLocalised()
    {
        StartCoroutine("AddText");
    }

    IEnumerator AddText()
    {
        yield return new WaitForEndOfFrame();
        if (!text)
            GetText();

        string finalText = text.text;

        finalText = finalText.Replace(ReplaceText, ReplaceWith);

        text.text = (finalText);
    }
}
