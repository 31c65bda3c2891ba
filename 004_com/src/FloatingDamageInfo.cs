/*
 * Damage number shown where a character was hit: it keeps its spawn offset from the target's place
 * on the UI, rises by RiseDistance and fades out over Duration, then goes back to the UI pool.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class FloatingDamageInfo : BaseFloatingUI
{
    public UILabel ValueLabel;
    public float Duration = 1f;
    public float RiseDistance = 0.2f;

    private Vector3 _offset;
    private Vector3 _anchor;
    private float _elapsed;
    private bool _running;

    public override void Initialize(Transform followTarget)
    {
        base.Initialize(followTarget);
        if (ValueLabel == null)
        {
            ValueLabel = GetComponentInChildren<UILabel>();
        }

        _elapsed = 0f;
        _running = true;
        _anchor = UIPosition(followTarget, transform.position);
        _offset = transform.position - _anchor;
        if (ValueLabel != null)
        {
            ValueLabel.alpha = 1f;
        }
    }

    public void UpdateValue(int value)
    {
        SetText(value.ToString());
    }

    protected void SetText(string text)
    {
        if (ValueLabel == null)
        {
            ValueLabel = GetComponentInChildren<UILabel>();
        }
        if (ValueLabel != null)
        {
            ValueLabel.text = text;
        }
    }

    private void LateUpdate()
    {
        if (!_running)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        float progress = Mathf.Clamp(_elapsed / Duration, 0f, 1f);

        _anchor = UIPosition(Target, _anchor);
        transform.position = _anchor + _offset + Vector3.up * (RiseDistance * progress);
        if (ValueLabel != null)
        {
            ValueLabel.alpha = 1f - progress;
        }

        if (progress >= 1f)
        {
            Target = null;
            _running = false;
            PoolController.Instance.Pools[PoolType.UI].Despawn(gameObject);
        }
    }

    /// <summary>
    /// The target's place on the UI (z = 0), or the fallback once the target is gone
    /// </summary>
    private static Vector3 UIPosition(Transform target, Vector3 fallback)
    {
        GameController game = GameController.Instance;
        if (target == null || game == null || game.GameCamera == null || game.UiCamera == null)
        {
            return fallback;
        }

        Vector3 position = game.UiCamera.ViewportToWorldPoint(game.GameCamera.WorldToViewportPoint(target.position));
        position.z = 0f;
        return position;
    }
}
