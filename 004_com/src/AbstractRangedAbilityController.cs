/*
 * Runs the slow-motion aiming view from FixedUpdate. While _isAiming, the time scale eases toward
 * 0.3 and the camera field of view widens toward 75. Once _isThrowing, both ease back and then
 * snap to 1 and 60. Subclasses set the flags and draw the path in ShowProjectilePath, and Disable
 * restores normal values at once.
 */
using UnityEngine;

public abstract class AbstractRangedAbilityController : AbstractAbilityController
{
    protected PlayerController _player;
    protected Camera _camera;

    protected bool _isAiming;
    protected bool _isThrowing;

    protected virtual void Awake()
    {
        _player = GameController.Instance.Player;
        _camera = GameController.Instance.GameCamera;
    }

    protected virtual void FixedUpdate()
    {
        TimeScaleAndCameraControl();
    }

    public virtual void Aim()
    {
    }

    protected virtual void TimeScaleAndCameraControl()
    {
		if (_isAiming)
		{
			ShowProjectilePath();
			if (Time.timeScale > 0.3f)
			{
				// Inside FixedUpdate, deltaTime is the fixed step, so each call closes that
				// fraction of the gap. With a step of 0.02, a scale of 1 becomes 0.986.
				Time.timeScale = Mathf.Lerp(Time.timeScale, 0.3f, Time.deltaTime);
			}

			if (_camera.fieldOfView < 75f)
			{
				_camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, 75f, Time.deltaTime);
			}
		}
		else if (_isThrowing)
		{
			if (Time.timeScale < 1.05)
			{
				Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.deltaTime);
			}

			if (_camera.fieldOfView > 60f)
			{
				_camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, 60f, Time.deltaTime);
			}

			// Lerp alone would only approach the targets, so the first one reached ends the throw
			// phase and both values are snapped exactly.
			if (Time.timeScale >= 1f || _camera.fieldOfView <= 60f)
			{
				_isThrowing = false;
				Time.timeScale = 1f;
				_camera.fieldOfView = 60f;
			}
		}
	}

    protected virtual void ShowProjectilePath()
    {
    }

    public override void Disable()
    {
        ResetCameraAndTimeScale();
    }

    protected void ResetCameraAndTimeScale()
    {
		// Only a slowed or normal scale is reset; a scale of 1.05 or more is left alone.
		if (Time.timeScale < 1.05)
		{
			Time.timeScale = 1f;
		}

		if (_camera.fieldOfView > 60f)
		{
			_camera.fieldOfView = 60f;
		}
	}
}
