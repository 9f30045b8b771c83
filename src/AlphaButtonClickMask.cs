/*
 * Lets clicks on a UI Image register only where its sprite is visible. Start checks once that the
 * sprite texture can be read. The canvas then calls IsRaycastLocationValid for each raycast, which
 * maps the screen point to a texture coordinate and tests the alpha there.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter
{
    protected Image _image;

    public void Start()
    {
        _image = GetComponent<Image>();
        Texture2D tex = _image.sprite.texture;
        bool errored = false;
        if (tex != null)
        {
            try
            {
                // Read only so that a texture not marked readable throws here.
                tex.GetPixels32();
            }
            catch (UnityException e)
            {
                Debug.LogError(e.Message);
                errored = true;
            }
        }
        else
        {
            errored = true;
        }
        if (errored)
        {
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
        }
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        Vector2 local;
        // The local point is measured from the rect's pivot, so adding the pivot after dividing by
        // the rect size gives 0..1 across the rect; e.g. pivot 0.5, width 200 and local.x 50 give
        // 0.75.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out local);

        //Percentage on Image of the touch
        Vector2 percLocal = _image.rectTransform.pivot;
        percLocal.x += local.x / _image.rectTransform.rect.width;
        percLocal.y += local.y / _image.rectTransform.rect.height;

        //Get "exact" place of the Sprite inside the Texture
        Vector2 exact = new Vector2(_image.sprite.rect.x + percLocal.x * _image.sprite.rect.width, _image.sprite.rect.y + percLocal.y * _image.sprite.rect.height);

        //Transfor to percent on Texture2D
        exact.x /= _image.sprite.texture.width;
        exact.y /= _image.sprite.texture.height;

        // Sampling is bilinear on normalized coordinates, and a point counts as a hit only when
        // alpha is above 0.1.
        return _image.sprite.texture.GetPixelBilinear(exact.x, exact.y).a > 0.1f;
    }
}
