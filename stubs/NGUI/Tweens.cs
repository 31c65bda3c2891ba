// Stand-in for NGUI's tweeners (UITweener, TweenAlpha, TweenColor, TweenScale): PlayForward enables the
// tweener; nothing animates, so ResetToBeginning has nothing to rewind. TweenColor keeps its value.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public void PlayForward() { enabled = true; }

    public void ResetToBeginning() { }
}

public class TweenAlpha : UITweener { }

public class TweenColor : UITweener
{
    private Color mValue = Color.white;

    // Also shown on this object's widget, as the tweener would.
    public Color value
    {
        get { return mValue; }
        set { mValue = value; var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }
}

public class TweenScale : UITweener { }
