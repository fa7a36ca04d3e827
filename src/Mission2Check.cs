/*
 * Sets the TutorialCheck preference to 1 when this object awakes.
 */
using UnityEngine;

public class Mission2Check : MonoBehaviour
{
    void Awake()
    {
        PlayerPrefs.SetInt("TutorialCheck", 1);
    }
}
