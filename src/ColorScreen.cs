using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen flash: the image shows in a colour for a while, fading out when asked, then hides.
/// A new flash replaces the one still showing.
/// </summary>
public class ColorScreen : MonoBehaviour
{
    public static ColorScreen inst;

    [SerializeField]
    private Image colorImg;

    private IEnumerator colorCor;

    private void Awake()
    {
        inst = this;
        colorImg.enabled = false;
    }

    public void MakeColor(Color color, float duration, bool fade = true)
    {
        if (colorCor != null)
            StopCoroutine(colorCor);
        colorCor = colorProcess(color, duration, fade);
        StartCoroutine(colorCor);
    }

    private IEnumerator colorProcess(Color color, float duration, bool fade)
    {
        colorImg.enabled = true;
        colorImg.color = color;
        float t = 0;
        while (t < duration)
        {
            if (fade)
            {
                Color faded = color;
                faded.a = color.a * (1 - Mathf.Clamp01(t / duration));
                colorImg.color = faded;
            }
            t += Time.deltaTime;
            yield return null;
        }
        colorImg.enabled = false;
        colorCor = null;
    }
}
