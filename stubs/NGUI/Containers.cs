// Stand-in for NGUI's containers and controls (UIGrid, UITable, UIScrollView, UISlider, UIPopupList, UIButtonColor,
// UIButton, UIEventTrigger): values kept, grids lay children out, UIEventTrigger.OnClick runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    private float cellWidth = 200f;

    public virtual void Reposition() { NGUITools.LayOut(transform, cellWidth, 0f); }
}

public class UITable : MonoBehaviour
{
    private float cellHeight = 100f;

    public virtual void Reposition() { NGUITools.LayOut(transform, 0f, -cellHeight); }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
    public void Scroll(float delta) { }
    public void UpdateScrollbars() { }
}

public class UISlider : MonoBehaviour
{
    private float mValue = 1f, mAlpha = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public string value { get; set; }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Disabled }
}

public class UIButton : UIButtonColor
{
    private State state = State.Normal;
    private string mNormalSprite;

    public bool isEnabled
    {
        get { return state != State.Disabled; }
        set { SetState(value ? State.Normal : State.Disabled, true); }
    }

    // The sprite shown while normal: put on this object's UISprite, as the button would show it.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set { mNormalSprite = value; ShowSprite(); }
    }

    public void SetState(State state, bool immediate) { this.state = state; ShowSprite(); }

    private void ShowSprite()
    {
        var sprite = GetComponent<UISprite>();
        if (state == State.Normal && mNormalSprite != null && sprite != null) sprite.spriteName = mNormalSprite;
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // The click notification (UICamera would send it): runs onClick.
    public void OnClick() { EventDelegate.Execute(onClick); }
}
