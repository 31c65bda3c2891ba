// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UITexture,
// UIPanel, UIAtlas, UIFont, UIRoot): they keep the values set on them; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate { OnEnable, OnStart }

    public AnchorUpdate updateAnchors = AnchorUpdate.OnEnable;

    /// <summary>
    /// The target is ignored in this stub; NGUI anchors the rect's sides to it.
    /// </summary>
    public void SetAnchor(Transform t) { }
}

public class UIWidget : UIRect
{
    private Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor = new Color(mColor.r, mColor.g, mColor.b, Mathf.Clamp(value, 0f, 1f)); }
    }

    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
}

public class UISprite : UIWidget
{
    private float mFill = 1f;

    public string spriteName { get; set; }

    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp(value, 0f, 1f); } }

    public void MakePixelPerfect() { }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D { get; set; }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement { get; set; }
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement { get; set; }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Always 1 here; NGUI works it out from the UIRoot's settings and the screen height.
    /// </summary>
    public static float GetPixelSizeAdjustment(GameObject go) { return 1f; }
}
