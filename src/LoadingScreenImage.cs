/*
 * Shows the next texture from Screens each time the loading image is enabled, wrapping back to the
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenImage : MonoBehaviour
{
    public Texture[] Screens;

    private int lastIndex;

    private RawImage image;

    private void Awake()
    {
        image = GetComponent<RawImage>();
    }

    private void OnEnable()
    {
        // Needs a non-empty Screens array. With three textures, successive enables show 0, 1, 2,
        // 0.
        image.texture = Screens[lastIndex];

        lastIndex++;

        if (lastIndex == Screens.Length)
        {
            lastIndex = 0;
        }
    }
}
