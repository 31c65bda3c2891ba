/*
 * Keeps the camera at an offset of 7.5 up and 4.5 back from Target. Normally it eases toward that
 * spot, closing 8×deltaTime of the gap each frame. After ShakeCamera it sits exactly on the spot
 * plus random jitter of up to shakeAmount, until shakeTime seconds have passed. Nothing moves
 * while Target is null.
 */
using UnityEngine;

public class DefaultPlayerCamera : MonoBehaviour
{
	private Transform _target;
	private float _shakeAmount;
	private bool _shake;
	private Vector3 _cameraGameOrientationVector = new Vector3(0f, 7.5f, -4.5f);
	private float _timer;
	private float _shakeTime;

	public Transform Target
	{
		get { return _target; }
		set { _target = value; }
	}

	private void Update()
	{
		if (_target != null)
		{
			if (_shake)
			{
				Shake();
			}
			else
			{
				FollowTarget();
			}
		}
	}

	public void ShakeCamera(float shakeAmount, float shakeTime)
	{
		_shakeTime = shakeTime;
		_shakeAmount = shakeAmount;
		_shake = true;
	}

	private void Shake()
	{
		_timer += Time.deltaTime;

		if (_timer > _shakeTime)
		{
			// The timer is cleared so the next shake starts from zero; this last frame still
			// jitters.
			_shake = false;
			_timer = 0;
		}

		transform.position = _target.position + _cameraGameOrientationVector + (Random.insideUnitSphere * _shakeAmount);
	}

	private void FollowTarget()
	{
		transform.position = Vector3.Lerp(transform.position, _target.position + _cameraGameOrientationVector, Time.deltaTime * 8f);
	}
}
