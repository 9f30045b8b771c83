/*
 * Fades a UI image's alpha over a duration, FadeIn from 0 to 1 and FadeOut from 1 to 0, then calls
 * the optional callback. The coroutines run on one component created lazily on first access of
 * Instance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Fader2D : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Created lazily on first access, as SoundFader is.
    /// </summary>
    private static Fader2D instance;
    public static Fader2D Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Fader2D");
                instance = go.AddComponent<Fader2D>();
            }
            return instance;
        }
    }
    #endregion

    public void FadeIn(Image toFade, float duration, Action callBack)
    {
        StartCoroutine(Fade(toFade, duration, 0, 1, callBack));
    }

    public void FadeOut(Image toFade, float duration, Action callBack)
    {
        StartCoroutine(Fade(toFade, duration, 1, 0, callBack));
    }

    /// <summary>
    /// Ramps the image colour's alpha linearly from one value to the other, then calls back.
    /// </summary>
    IEnumerator Fade(Image toFade, float duration, float fromAlpha, float toAlpha, Action callBack)
    {
        // The RGB read here is written back every frame, so only alpha changes during the fade.
        Color color = toFade.color;
        // A duration of zero or less skips the loop and sets the final alpha at once.
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            color.a = Mathf.Lerp(fromAlpha, toAlpha, time / duration);
            toFade.color = color;
            yield return null;
        }
        // The last lerp fraction stays below 1, so this sets the exact target alpha.
        color.a = toAlpha;
        toFade.color = color;
        if (callBack != null)
        {
            callBack();
        }
    }
}
