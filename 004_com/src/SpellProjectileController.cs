/*
 * Returns each pooled projectile to the Projectiles pool five seconds after it is enabled.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpellProjectileController : MonoBehaviour {

	private void OnEnable()
	{
		PoolController.Instance.Pools[PoolType.Projectiles].Despawn(this.gameObject, 5f);
	}
}
