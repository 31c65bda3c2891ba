/*
 * Enemy damage controller that only forwards trigger entries to its base class.
 */
using UnityEngine;
using com.cyvonex.Client.Components.Collisions;

public class GenericEnemyDamageController : BaseEnemyDamageController
{
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
	}
}
