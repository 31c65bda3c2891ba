/*
 * Runs the three in-game ability slots from button press to cleanup. A press is checked locally
 * for an empty slot, the shared lockdown, an active cast, cooldown and mana. If the checks pass,
 * an ability object is spawned from the pool at the player and the cast is sent through
 * BaseGameMode. The server's answer comes back through ProcessAbilityCast. On success, three
 * coroutines run the active duration, the per-slot cooldown and the lockdown that covers every
 * slot; on failure, the spawned object is despawned. Spawned objects are kept in
 * _abilityControllers and matched back to slots by ability type. ProcessSessionDataLoaded has to
 * run before any cast, because it fills the slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.RequestResults;

namespace com.cyvonex.Client.Components.Abilities
{
    public class InGameAbilitySlotsController : UnityEngine.MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Slot buttons, replaced by a child lookup in ProcessSessionDataLoaded. The press handlers
        /// are attached only in OnEnable and detached in OnDisable, over whatever array is held at
        /// that moment.
        /// </summary>
        public InGameSingleAbilitySlotController[] SlotControllers;
        
        private WindowInGame _gameWindow;
        /// <summary>
        /// One flag shared by every slot, set by WaitForLockdownExpiration. While it is true, every
        /// press is refused, whichever slot it comes from.
        /// </summary>
        private bool _isInLockdown;
        /// <summary>
        /// Ability objects spawned at press time, kept until CleanupAbility despawns them. Lookups
        /// go by ability type and take the first match.
        /// </summary>
        private List<AbstractAbilityController> _abilityControllers = new List<AbstractAbilityController>();

        #endregion

        #region Init

        private void Awake()
        {
            // The parent window supplies the HUD used for the no-mana effect in
            // OnAbilityButtonPress.
            _gameWindow = GetComponentInParent<WindowInGame>();
        }

        private void OnEnable()
        {
            // Null when nothing is assigned in the Inspector. In that case no handlers are
            // attached.
            if (SlotControllers != null)
            {
                foreach (var controller in SlotControllers)
                {
                    controller.OnAbilityInGameButtonPressed += OnAbilityButtonPress;
                }
            }
        }

        private void OnDisable()
        {
            if (SlotControllers != null)
            {
                foreach (var controller in SlotControllers)
                {
                    controller.OnAbilityInGameButtonPressed -= OnAbilityButtonPress;
                }
            }
        }

        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            var abilities = args.SessionData.AbilitySlots;
            // Child order decides which slot button gets which session slot. Fewer than three
            // children or slots makes the fixed indexes below throw.
            SlotControllers = GetComponentsInChildren<InGameSingleAbilitySlotController>();

            SlotControllers[0].Initialize(abilities[0]);
            SlotControllers[1].Initialize(abilities[1]);
            SlotControllers[2].Initialize(abilities[2]);
        }

        public void ProcessAbilityAssign(AbilityTryAssignEventArgs args)
        {
            // Any other status is ignored, and the slot keeps its old details.
            if (args.Status == RequestStatus.Success)
            {
                // The slot is looked up by Id in both the session data and the buttons. If either
                // lookup misses, nothing is refreshed.
                var slotDetails = LobbyAPI.Instance.SessionData.AbilitySlots.FirstOrDefault(x => x.Id == args.Slot.Id);
                var slotController = SlotControllers.FirstOrDefault(x => x.Slot != null && x.Slot.Id == args.Slot.Id);

                if (slotController == null || slotDetails == null)
                {
                    return;
                }

                slotController.RefreshSlotDetails(slotDetails);
            }
        }

        public void ProcessAbilityCast(AbilityTryCastEventArgs args)
        {
            // The lookup comes before the status check so that the failure branch can also use it.
            // CleanupAbility accepts null.
            var abilitySlotCtrl = SlotControllers.FirstOrDefault(x => x.Slot != null && x.Slot.Id == args.SlotInstanceId);

            if (args.Status == RequestStatus.Success)
            {
                if (abilitySlotCtrl == null)
                {
                    return;
                }

                // Order matters here. Unity runs each coroutine up to its first yield as it
                // starts, so ProcessCastAbility sees IsInCooldown still false. If the cooldown
                // coroutine started first, the cast would be skipped. The coroutines belong to
                // GameController rather than to this component.
                GameController.Instance.StartCoroutine(ProcessCastAbility(abilitySlotCtrl));
                GameController.Instance.StartCoroutine(WaitForCooldownExpiration(abilitySlotCtrl));
                GameController.Instance.StartCoroutine(WaitForLockdownExpiration(abilitySlotCtrl));
            }
            else
            {
                // A rejected cast despawns the object that was spawned when the button was
                // pressed.
                CleanupAbility(abilitySlotCtrl);
            }
        }
        /// <summary>
        /// The checks run in a fixed order, and the first failure decides the message. For example,
        /// an empty slot is reported even during lockdown.
        /// </summary>
        private void OnAbilityButtonPress(InGameSingleAbilitySlotController clickedAbilityController)
        {
            if (clickedAbilityController.Ability == null)
            {
                UIStatus.Show(UIStatusType.Error, "Slot is empty.");
                GameController.Instance.GameAudio.PlayUIErrorSound();
                return;
            }

            if (_isInLockdown)
            {
                UIStatus.Show(UIStatusType.Error, "Ability in lockdown!");
                GameController.Instance.GameAudio.PlayUIErrorSound();
                return;
            }

            // IsExpired false means an earlier cast from this slot is still inside its duration.
            if (!clickedAbilityController.IsExpired)
            {
                UIStatus.Show(UIStatusType.Error, "Ability still in use!");
                GameController.Instance.GameAudio.PlayUIErrorSound();
                return;
            }

            if (clickedAbilityController.IsInCooldown)
            {
                UIStatus.Show(UIStatusType.Error, "Ability still in cooldown!");
                GameController.Instance.GameAudio.PlayUIErrorSound();
                return;
            }
            
            // Mana is only compared here, not deducted. UpdateManaGui is called after the server
            // confirms.
            if (LobbyAPI.Instance.SessionData.MP < clickedAbilityController.Ability.CurrentManaCost)
            {
                StartCoroutine(_gameWindow.Hud.NoManaEffect());
                UIStatus.Show(UIStatusType.Error, "NOT ENOUGH MANA !!!");
                GameController.Instance.GameAudio.PlayUIErrorSound();
                return;
            }

            // The pool key is the ability type's name. The object is placed at the player's
            // position and rotation and parented to the player.
            var _ability =
                PoolController.Instance.Pools[PoolType.Abilities].Spawn(clickedAbilityController.Slot.Ability.Type.ToString(),
                    transform: GameController.Instance.Player.transform,
                    position: GameController.Instance.Player.transform.position,
                    rotation: GameController.Instance.Player.transform.rotation);
            var abilityController = _ability.GetComponent<AbstractAbilityController>();
            abilityController.Initialize(clickedAbilityController.Ability);
            abilityController.Enable();
            // The object is tracked before the server replies, so ProcessAbilityCast can find it
            // either to cast it or to clean it up.
            _abilityControllers.Add(abilityController);
            // The server's verdict returns later through ProcessAbilityCast.
            BaseGameMode.Instance.CastAbility(GameController.Instance.Player.CharacterInstanceId,
                clickedAbilityController.Slot.Id);
        }
        /// <summary>
        /// Counts down the active duration of a confirmed cast and then despawns its object. It
        /// does nothing if the slot is already in cooldown.
        /// </summary>
        private IEnumerator ProcessCastAbility(InGameSingleAbilitySlotController abilitySlotCtrl)
        {
            if (!abilitySlotCtrl.IsInCooldown)
            {
                abilitySlotCtrl.IsExpired = false;
                GameController.Instance.Player.UpdateManaGui();

                var abilityCtrl = _abilityControllers.FirstOrDefault(x => x.Ability.Type == abilitySlotCtrl.Ability.Type);
                if (abilityCtrl == null)
                {
                    CleanupAbility(abilitySlotCtrl);
                    yield break;
                }

                if (abilitySlotCtrl != null)
                {
                    abilityCtrl.Cast();
                    
                    // The duration is counted in whole-second steps. For example, 2.5 gives three
                    // waits (2.5, 1.5, 0.5) before it drops below zero.
                    float expireDuration = abilitySlotCtrl.Ability.CurrentDuration;
                    // If IsExpired is set to true elsewhere (Reset does this), the cast ends at
                    // the next one-second tick.
                    while (expireDuration > 0 && !abilitySlotCtrl.IsExpired)
                    {
                        yield return new UnityEngine.WaitForSeconds(1);
                        expireDuration--;
                    }

                    // This marks the slot free for the IsExpired check in OnAbilityButtonPress.
                    abilitySlotCtrl.IsExpired = true;

                    CleanupAbility(abilitySlotCtrl);
                }
            }
        }

        /// <summary>
        /// Disables, untracks and despawns the ability object that matches the slot's ability type.
        /// It returns quietly if the slot, its ability or a tracked object is missing.
        /// </summary>
        private void CleanupAbility(InGameSingleAbilitySlotController slotCtrl)
        {
            if (slotCtrl == null || slotCtrl.Ability == null)
            {
                return;
            }

            var abilityCtrl = _abilityControllers.FirstOrDefault(x => x.Ability.Type == slotCtrl.Ability.Type);
            if (abilityCtrl == null)
            {
                return;
            }

            // The object is disabled before it goes back to the pool.
            abilityCtrl.Disable();
            _abilityControllers.Remove(abilityCtrl);
            PoolController.Instance.Pools[PoolType.Abilities].Despawn(abilityCtrl.gameObject);
        }

        /// <summary>
        /// Waits for the cooldown to expire then allows the player to use the ability again.
        /// </summary>
        private IEnumerator WaitForCooldownExpiration(InGameSingleAbilitySlotController abilitySlotCtrl)
        {
            // This flag also blocks presses. If it is cleared elsewhere, the loop ends at its next
            // check.
            abilitySlotCtrl.IsInCooldown = true;

            abilitySlotCtrl.Counter.enabled = true;
            abilitySlotCtrl.Icon.alpha = 0.3f;

            // The cast truncates the cooldown. For example, 4.9 becomes 4, so the label shows 4,
            // 3, 2, 1 over four seconds.
            int coolDown = (int) abilitySlotCtrl.Ability.CurrentCooldown;

            while (coolDown > 0 && abilitySlotCtrl.IsInCooldown)
            {
                abilitySlotCtrl.Counter.text = coolDown.ToString();
                yield return new UnityEngine.WaitForSeconds(1);
                coolDown--;
            }

            // A finish effect is spawned over the icon, and the pool takes it back after 0.5 s.
            var _abilityCooldownFinish =
                PoolController.Instance.Pools[PoolType.UI].Spawn("AbilityCooldownFinish", abilitySlotCtrl.Icon.transform.position, UnityEngine.Quaternion.identity);
            PoolController.Instance.Pools[PoolType.UI].Despawn(_abilityCooldownFinish, 0.5f);

            abilitySlotCtrl.Counter.enabled = false;
            abilitySlotCtrl.Icon.alpha = 1.0f;
            abilitySlotCtrl.IsInCooldown = false;
        }

        /// <summary>
        /// Waits for the lockdown to expire then allows the player to use another ability.
        /// </summary>
        private IEnumerator WaitForLockdownExpiration(InGameSingleAbilitySlotController abilitySlotCtrl)
        {
            // The lockdown starts only once the server confirms the cast, not at press time, and
            // it blocks all slots for LockdownTime seconds.
            _isInLockdown = true;
            yield return new UnityEngine.WaitForSeconds( abilitySlotCtrl.Ability.LockdownTime);
            _isInLockdown = false;
        }
        #endregion
    }
}
