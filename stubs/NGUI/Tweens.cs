// Stand-in for NGUI's tweeners (UITweener, TweenAlpha, TweenColor, TweenScale): PlayForward jumps to the end
// value, ResetToBeginning to the start value (from/to as a new tweener has them; nothing animates).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public void PlayForward() { enabled = true; Sample(1f); }

    public void ResetToBeginning() { Sample(0f); }

    internal abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    private float from = 1f, to = 1f;

    internal override void Sample(float factor)
    {
        var a = from + (to - from) * factor;
        var widget = GetComponent<UIWidget>();
        if (widget != null) { widget.alpha = a; return; }
        var panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = a;
    }
}

public class TweenColor : UITweener
{
    private Color from = Color.white, to = Color.white, mValue = Color.white;

    /// <summary>The color of this object's widget.</summary>
    public Color value
    {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.color : mValue; }
        set { mValue = value; var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }

    internal override void Sample(float factor) { value = Color.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    private Vector3 from = Vector3.one, to = Vector3.one;

    internal override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}
