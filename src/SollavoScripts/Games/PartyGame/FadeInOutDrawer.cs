/*
 * Covers the screen with a colored overlay. SetFadeIn or SetFadeOut starts a fade, Update moves
 * alpha linearly over fadeTime, and OnGUI stretches a one-pixel texture of that alpha across the
 * screen. EndFade, reached by time or by Skip, fixes the final alpha and raises onEndFade.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面全体を単色で覆うフェード。FadeInは覆った状態から明けて、FadeOutは覆っていく。
/// 終わるとonEndFadeを呼ぶ
/// </summary>
public class FadeInOutDrawer : MonoBehaviour
{
    public enum FadeType
    {
        FadeIn,
        FadeOut
    }

    public float fadeTime = 0.5f;
    public event Action onEndFade;

    Texture2D texture;
    Color color = Color.black;
    FadeType fadeType = FadeType.FadeIn;
    float timer;
    bool nowFading;

    /// <summary>覆っている濃さ(0で透明)</summary>
    public float alpha { get; private set; }

    void Awake()
    {
        texture = new Texture2D(1, 1);
        texture.name = "FadeInOutDrawer";
    }

    void Update()
    {
        if (!nowFading)
        {
            return;
        }
        timer += Time.deltaTime;
        // With fadeTime 0.5 and 0.25 s elapsed, rate is 0.5; a fadeTime of 0 or less jumps to 1
        // and ends this frame.
        float rate = fadeTime > 0 ? Mathf.Clamp01(timer / fadeTime) : 1f;
        alpha = fadeType == FadeType.FadeIn ? 1f - rate : rate;
        if (rate >= 1f)
        {
            EndFade();
        }
    }

    void OnGUI()
    {
        if (alpha <= 0f)
        {
            return;
        }
        texture.SetPixel(0, 0, new Color(color.r, color.g, color.b, alpha));
        texture.Apply();
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
    }

    public void SetFadeIn()
    {
        StartFade(FadeType.FadeIn);
    }

    public void SetFadeOut()
    {
        StartFade(FadeType.FadeOut);
    }

    /// <summary>最後の状態まで飛ばして終わる</summary>
    public void Skip()
    {
        if (nowFading)
        {
            EndFade();
        }
    }

    public void setColor(int r, int g, int b)
    {
        // Takes 0–255 components, e.g. (255, 128, 0) gives orange, used from the next OnGUI.
        color = new Color(r / 255f, g / 255f, b / 255f);
    }

    void StartFade(FadeType type)
    {
        fadeType = type;
        timer = 0f;
        // Alpha is set at once so a repaint before Update already shows the start state.
        alpha = type == FadeType.FadeIn ? 1f : 0f;
        nowFading = true;
    }

    void EndFade()
    {
        nowFading = false;
        alpha = fadeType == FadeType.FadeIn ? 0f : 1f;
        if (onEndFade != null)
        {
            onEndFade();
        }
    }
}
