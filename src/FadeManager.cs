/*
 * Waits delay seconds, raises fadeImage's alpha to 1 over fadeTime, then loads the named scene.
 * Without an image it loads right after the delay. FadeIn does nothing until a caller runs it with
 * StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades a full-screen image to opaque and then loads the next scene.
/// </summary>
public class FadeManager : MonoBehaviour
{
    public static FadeManager instance;

    public Image fadeImage;
    public float fadeTime = 0.5f;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator FadeIn(string scene, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        if (fadeImage != null)
        {
            fadeImage.gameObject.SetActive(true);
            Color color = fadeImage.color;
            float t = 0;
            while (t < fadeTime)
            {
                // Unscaled time keeps the fade moving while timeScale is 0. With fadeTime 0.5 and
                // 0.1 s frames, alpha goes 0.2, 0.4 and so on up to 1.
                t += Time.unscaledDeltaTime;
                color.a = Mathf.Clamp01(t / fadeTime);
                fadeImage.color = color;
                yield return null;
            }
        }

        Application.LoadLevel(scene);
    }
}
