/*
 * Health bar floating over an enemy: each frame it is placed on the UI at the target's position
 * raised by HPBarPositionOffset, and its widgets are hidden while the target is off screen (when
 * DisableIfInvisible). UpdateHPDisplay sets the bar to the health fraction.
 */
using UnityEngine;

public class FloatingHPBar : BaseFloatingUI
{
    public UISlider HealthBar;
    public float HPBarPositionOffset;

    private UIWidget[] _widgets;
    private bool _visible = true;

    private void Awake()
    {
        if (HealthBar == null)
        {
            HealthBar = GetComponentInChildren<UISlider>();
        }
        _widgets = GetComponentsInChildren<UIWidget>(true);
    }

    public override void Initialize(Transform followTarget)
    {
        base.Initialize(followTarget);
        SetVisible(true);
        LateUpdate();
    }

    public void UpdateHPDisplay(float fraction)
    {
        if (HealthBar != null)
        {
            HealthBar.value = Mathf.Clamp(fraction, 0f, 1f);
        }
    }

    private void LateUpdate()
    {
        GameController game = GameController.Instance;
        if (Target == null || game == null || game.GameCamera == null || game.UiCamera == null)
        {
            return;
        }

        Vector3 viewport = game.GameCamera.WorldToViewportPoint(Target.position + Vector3.up * HPBarPositionOffset);
        if (DisableIfInvisible)
        {
            SetVisible(viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f);
        }

        Vector3 position = game.UiCamera.ViewportToWorldPoint(viewport);
        position.z = 0f;
        transform.position = position;
    }

    private void SetVisible(bool visible)
    {
        if (_visible == visible || _widgets == null)
        {
            return;
        }

        _visible = visible;
        foreach (UIWidget widget in _widgets)
        {
            widget.enabled = visible;
        }
    }
}
