/*
 * UI raycast filter that accepts clicks only where the image's sprite is more than 10 percent
 * opaque; Start logs an error when the sprite texture cannot be read.
 */
using UnityEngine;
using WelbeVel;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter
{
    protected UnityEngine.UI.Image _image;
    public void Start()
    {
        _image = GetComponent<UnityEngine.UI.Image>();

        var t = _image.sprite.texture;
        var invalidTexture = false;

        if (t != null)
        {
            try
            {
                // Reading pixels throws when the texture is not readable, which is what this check
                // relies on.
                t.GetPixels32();
            }
            catch (UnityException e)
            {
                Debug.LogError(e.Message);
                invalidTexture = true;
            }
        }
        else
        {
            invalidTexture = true;
        }

        if (invalidTexture)
        {
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
        }
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // convert the local raycast position into a texture coordinate
        Vector2 localPos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            _image.rectTransform, sp, eventCamera, out localPos);

        // Adding the pivot maps local coordinates into 0..1 for any pivot position.
        var tex_coord_01 = new Vector2(_image.rectTransform.pivot.x + localPos.x / _image.rectTransform.rect.width,
                                    _image.rectTransform.pivot.y + localPos.y / _image.rectTransform.rect.height);


        // Example: a 200-wide rect with pivot 0.5 maps local x -100 to 0; a sprite rect at x 64
        // and width 128 then maps 0.5 to pixel 128.
        var tex_coord = new Vector2(_image.sprite.rect.x + tex_coord_01.x * _image.sprite.rect.width,
                                    _image.sprite.rect.y + tex_coord_01.y * _image.sprite.rect.height);

        // convert into uv space
        tex_coord.x /= _image.sprite.texture.width;
        tex_coord.y /= _image.sprite.texture.height;

        // Bilinear sampling blends neighbouring texels, so edge clicks pass once the blended alpha
        // exceeds 0.1; pixel 128 in a 256-wide texture samples at u 0.5.
        return _image.sprite.texture.GetPixelBilinear(tex_coord.x, tex_coord.y).a > 0.1f;
    }
}
