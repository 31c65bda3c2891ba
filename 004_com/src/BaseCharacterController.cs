/*
 * Shared base for characters. Initialize places the transform from the DTO's position and Euler
 * rotation, fetches the Animator and then hands over to the subclass's DoInitialize. IsInitialized
 * stays false until all of that is done. Outgoing hits go through BaseGameMode by instance ids.
 * Incoming damage calls Die when HP is already at or below zero, and then still passes the hit to
 * DoReceiveDamage; a character that has already died ignores later hits.
 */
using UnityEngine;
using com.cyvonex.Shared.DTO.GamePlay;

public abstract class BaseCharacterController : MonoBehaviour
{
	#region Character variables

	protected Transform CharacterTransform { get; private set; }

	[HideInInspector]
	public Animator Animator;

	public bool IsInitialized { get; set; }

	public bool IsDied { get; set; }

	public abstract float HP { get; set; }

	public abstract float MaxHP { get; }

	public abstract string CharacterInstanceId { get; }

	public abstract float OpponentSlowdown { get; }

	public abstract float TotalAttackPoints { get; }

	public abstract float TotalDefensePoints { get; }
	#endregion

	#region Player init
	protected abstract void DoInitialize(InGameCharacterDTO character);

	public virtual void Initialize(InGameCharacterDTO character)
	{
		IsInitialized = false;

		// Setup character coordinates.
		CharacterTransform = GetComponent<Transform>();
		CharacterTransform.position = new Vector3(character.Position.X, character.Position.Y, character.Position.Z);
		CharacterTransform.rotation = Quaternion.Euler(new Vector3(character.Rotation.X, character.Rotation.Y, character.Rotation.Z));

		// Runs before DoInitialize so that subclasses can already use Animator there.
		InitializeMecanim();

		// Send initialization to implementing class.
		DoInitialize(character);

		IsInitialized = true;
	}

	protected virtual void InitializeMecanim()
	{
		Animator = GetComponent<Animator>();
	}

	#endregion

	public void MakeDamage(string receiverInstanceId)
	{
		// This character is the attacker and the receiver is named only by id; the game mode
		// resolves both.
		BaseGameMode.Instance.CharacterHit(CharacterInstanceId, receiverInstanceId);
	}

	public void ReceiveDamage(BaseCharacterController sender, float damage)
	{
		if (IsDied)
		{
			return;
		}

		if (HP <= 0)
		{
			Die();
		}

		DoReceiveDamage(sender, damage);
	}

	protected abstract void DoReceiveDamage(BaseCharacterController sender, float damage);

	public virtual void Knockback()
	{
		Animator.SetInteger(Hashes.Reactions, 3);
	}

	protected abstract void Die();

	/// <summary>
	/// Updates the character position with given vectors.
	/// </summary>
	/// <param name="position">Position vector.</param>
	/// <param name="rotation">Rotation euler angles vector.</param>
	public virtual void UpdateCharacterPosition(Vector3 position, Vector3 rotation)
	{
		// CharacterTransform is set only in Initialize, so calling this earlier throws
		// NullReferenceException.
		CharacterTransform.position = position;
		CharacterTransform.rotation = Quaternion.Euler(rotation);
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}
}
