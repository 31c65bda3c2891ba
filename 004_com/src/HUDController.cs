/*
 * Drives the in-game HUD. Awake caches the low-health overlay parts and the ability-slot and
 * equipment child controllers, and the Process methods forward game events to those children. The
 * update methods push values into the health, mana and experience sliders. Health below 0.2
 * switches on a tweened low-health overlay and a warning sound. Punch-tap and level-up effects
 * come from the UI pool and go back after a fixed delay, and the lives label is read from the
 * session wallet that LobbyAPI holds.
 */
using System.Collections;
using System.Globalization;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Abilities;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Events.EventArgs;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine;

public class HUDController : MonoBehaviour
{
    public UITexture AvatarThumbnail;

    public UISlider HealthBar;

  
    public UISlider ManaBar;

    public GameObject BossStats;

    public UISprite PauseButton;

    public UISlider Experience;

    public UILabel ExperienceLevel;

    public UILabel AfterPlayCountdown;

    public UILabel GoldAmountLabel;

    public UILabel GemsAmountLabel;

    public UISprite AfterPlayCountdownBackground;

    public UITexture StageClear;

	public Transform TapEffectInstantiatePosition;

    public Transform IndicatorPrefab;

    public TweenColor ManaBackgroundColor;

    public GameObject NoManaFlashing;

    public static WindowInGame Instance { get; private set; }

    public ParticleSystem RageEffectOnHud;

    public UISlider RageSlider;

    public UILabel Lives;

    public InGameEquipmentController _equipmentController;

    public InGameAbilitySlotsController _abilitiesController;


    [HideInInspector] public UITweener LowHealthTweener;
    public GameObject LowHealth;
    private UITexture LowHealthTexture;


    /// <summary>
    /// Awake overwrites any inspector values in the two child-controller fields with
    /// GetComponentInChildren results. Every Process method and ResetAbilityButtons uses those
    /// fields, so a HUD without these children fails there. The colour tween, the no-mana flash and
    /// the overlay all start switched off.
    /// </summary>
    private void Awake()
    {
        ManaBackgroundColor.enabled = false;
        NoManaFlashing.SetActive(false);

        LowHealthTexture = LowHealth.GetComponent<UITexture>();
        LowHealthTweener = LowHealth.GetComponent<UITweener>();
        LowHealthTexture.gameObject.SetActive(false);
        _abilitiesController = GetComponentInChildren<InGameAbilitySlotsController>();
        _equipmentController = GetComponentInChildren<InGameEquipmentController>();
    }

    /// <summary>
    /// Session data reaches both children, the ability slots first.
    /// </summary>
    public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
    {
        _abilitiesController.ProcessSessionDataLoaded(args);
        _equipmentController.ProcessSessionDataLoaded(args);
    }

    public void ProcessAbilityCast(AbilityTryCastEventArgs args)
    {
        _abilitiesController.ProcessAbilityCast(args);
    }

    public void ProcessAbilityAssign(AbilityTryAssignEventArgs args)
    {
        _abilitiesController.ProcessAbilityAssign(args);
    }

    public void ProcessEquipmentSlotChange(TryEquipmentSlotChangeEventArgs args)
    {
        _equipmentController.ProcessEquipmentSlotChange(args);
    }

    public void ProcessUseItem(TryUseItemEventArgs args)
    {
        _equipmentController.ProcessUseItem(args);
    }

    /// <summary>
    /// Exp goes straight into the slider, so the caller passes a fraction rather than raw points.
    /// The level is formatted with the invariant culture, so 7f shows as "7".
    /// </summary>
    public void UpdateExperience(float exp, float level)
    {
       var heroDto = LobbyAPI.Instance.SessionData;
        Experience.value = exp;
        ExperienceLevel.text = level.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The null check lets the HUD run without a health bar. The threshold is strict: 0.2 hides the
    /// overlay and 0.19 shows it. Each update below the threshold calls PlayForward again and plays
    /// the warning sound again.
    /// </summary>
    public void UpdateHealth(float fraction)
    {
        if (HealthBar == null)
            return;

        HealthBar.value = fraction;

        if (fraction < 0.2f)
        {
            LowHealthTexture.gameObject.SetActive(true);
            LowHealthTweener.enabled = true;
            LowHealthTweener.PlayForward();
            GameController.Instance.GameAudio.PlayUILowHealthSound();
        }
        else
        {
            // Alpha is set to zero so the overlay is fully transparent no matter how far the tween
            // had run.
            LowHealthTexture.alpha = 0f;
            LowHealthTexture.gameObject.SetActive(false);
            LowHealthTweener.enabled = false;
        }
    }

    public void UpdateMana(float fraction)
    {
        if (ManaBar == null)
            return;

        ManaBar.value = fraction;
    }

    /// <summary>
    /// The punch always happens. The pooled AttackButtonEffect is spawned only when a spawn point
    /// is assigned, and it is returned to the UI pool 0.25 s later.
    /// </summary>
    public void OnPunch()
    {
        GameController.Instance.Player.Punch();

		if (TapEffectInstantiatePosition != null)
        {
			var tap = PoolController.Instance.Pools[PoolType.UI].Spawn("AttackButtonEffect", TapEffectInstantiatePosition.position, Quaternion.identity);
			PoolController.Instance.Pools[PoolType.UI].Despawn(tap, 0.25f);
        }
    }

    public void ResetAbilityButtons()
    {
        foreach (var controller in _abilitiesController.SlotControllers)
        {
            controller.Reset();
        }
    }

    public void LevelUpEffect()
    {
        GameController.Instance.GameAudio.PlayUILevelUpSound();
        // The burst spawns 0.75 units above the HUD's own position and returns to the pool after 3
        // s.
        var effect = PoolController.Instance.Pools[PoolType.UI].Spawn("LevelUp", transform.position + new Vector3(0, 0.75f, 0), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.UI].Despawn(effect, 3f);
    }

    /// <summary>
    /// This is a coroutine, so it must be started with StartCoroutine. While the flash object is
    /// already active, a call only waits one frame, so repeated requests do not stack. Otherwise
    /// the colour tween and the flash run for 1.5 s. Then the tween colour is set to black before
    /// the tween is disabled, which leaves the background black.
    /// </summary>
    public IEnumerator NoManaEffect()
    {
        if (!NoManaFlashing.activeSelf)
        {
            ManaBackgroundColor.enabled = true;
            NoManaFlashing.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            ManaBackgroundColor.value = Color.black;
            ManaBackgroundColor.enabled = false;
            NoManaFlashing.SetActive(false);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Pause the game
    /// </summary>
    public void ShowPause()
    {
        GameController.Instance.GameAudio.PlayUITopBarSound();
        GameController.Instance.WindowPauseShow();
    }

    /// <summary>
    /// The boss panel is hidden each time the HUD is disabled, so it starts hidden when the HUD
    /// comes back.
    /// </summary>
    private void OnDisable()
    {
        BossStats.SetActive(false);
    }

    public void ReviveLivesCounter()
    {
        var dto = LobbyAPI.Instance.SessionData;

        // The wallet is keyed by the Currency enum's name string, so its keys must match those
        // names.
        var livesCount = dto.Wallet[Currency.Life.ToString()];
        Lives.text = livesCount.ToString(CultureInfo.InvariantCulture);
    }
}
