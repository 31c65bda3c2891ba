/*
 * Base for UI that follows a Transform: Initialize stores the target to follow.
 */
using UnityEngine;

public abstract class BaseFloatingUI : MonoBehaviour
{
	public Transform Target { get; set; }

	public bool DisableIfInvisible = true;

	public virtual void Initialize(Transform followTarget)
	{
		Target = followTarget;
	}
}
