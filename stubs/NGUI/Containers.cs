// Stand-in for NGUI's containers and controls (UIWidgetContainer, UIGrid, UITable, UIScrollView, UIProgressBar,
// UISlider, UIPopupList, UIButtonColor, UIButton, UIEventTrigger): values kept, grids lay children out,
// clicks and changes run the EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
    private float cellWidth = 200f;

    /// <summary>Places the active children in sibling order, one row, cellWidth apart.</summary>
    public virtual void Reposition() { NGUITools.LayOut(transform, cellWidth, 0f); }
}

public class UITable : UIWidgetContainer
{
    private float cellHeight = 100f;

    /// <summary>Places the active children in sibling order, one column downwards, cellHeight apart.</summary>
    public virtual void Reposition() { NGUITools.LayOut(transform, 0f, -cellHeight); }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
    public void Scroll(float delta) { }
    public void UpdateScrollbars() { }
}

public class UIProgressBar : UIWidgetContainer
{
    private float mValue = 1f, mAlpha = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
}

public class UISlider : UIProgressBar { }

public class UIPopupList : UIWidgetContainer
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    /// <summary>Run when value changes (wired by the scene in Unity).</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            var previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Disabled }
}

public class UIButton : UIButtonColor
{
    /// <summary>Run by OnClick while the button is enabled (wired by the scene in Unity).</summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();
    private State state = State.Normal;
    private string mNormalSprite;

    public bool isEnabled
    {
        get { return state != State.Disabled; }
        set { SetState(value ? State.Normal : State.Disabled, true); }
    }

    /// <summary>The sprite shown in the normal state: set on this object's UISprite while normal.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set { mNormalSprite = value; ShowSprite(); }
    }

    public void SetState(State state, bool immediate) { this.state = state; ShowSprite(); }

    /// <summary>The click notification: runs onClick when enabled.</summary>
    public void OnClick() { if (isEnabled && enabled) EventDelegate.Execute(onClick); }

    private void ShowSprite()
    {
        var sprite = GetComponent<UISprite>();
        if (state == State.Normal && mNormalSprite != null && sprite != null) sprite.spriteName = mNormalSprite;
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>The click notification: runs onClick.</summary>
    public void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}
