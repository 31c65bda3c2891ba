/*
 * Projectile using only BaseProjectileController behaviour, with no members of its own.
 */
using UnityEngine;

public class ToxicSlimeController : BaseProjectileController {

}
