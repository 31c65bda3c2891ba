/*
 * Reveals a surprise container. Show stores the item, hides the reward panel at its rest position,
 * spawns the chest prefab for the item's rarity, and asks the GUI to open the window. Once the
 * window is shown, and only if the item holds obtained items, the Wait coroutine pauses two
 * seconds. It then reveals the Collect button and slides the reward panel up, adding one reward
 * entry per item with staggered pop-in tweens. Losing focus destroys the spawned chest. Hide plays
 * a UI sound after the base hide.
 */
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Shared;
using com.cyvonex.Shared.DTO;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types.Characters;
using UnityEngine;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.UI;


namespace com.cyvonex.Client.UI.Screens
{
    public class WindowSurprise : BasePopupWindow
    {
        #region Members
        SurpriseContainerItemDTO _item;
        private static WindowSurprise _instance;
        public UIGrid ItemsGrid;
        public UIButton CollectBtn;
        public GameObject SurpriseItems;
        public GameObject ItemPrefab;
        public GameObject CommonChest;
        public GameObject RareChest;
        public GameObject EpicChest;

        #endregion

        #region Private members
        /// <summary>
        /// Time in seconds for the reward panel's slide.
        /// </summary>
        private float _tweenDuration = 0.8f;
        /// <summary>
        /// Vertical distance the panel rises, in local units: the shown y is the hidden y + 250.
        /// </summary>
        private float _panelHeight = 250;
        GoTweenConfig _showConfig;
        GoTweenConfig _hideConfig;
        private Vector3 _hiddenVector3;
        private Vector3 _shownVector3;
        private GameObject _chestObj;
        #endregion

        #region Properties
        public override WindowType WindowType
        {
            get { return WindowType.WindowSurprise; }
        }
        public override bool? ShowTopMenuBar
        {
            get { return false; }
        }
        public static WindowSurprise Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();
            // The hidden position is the panel's position in the scene when Awake runs. Both tween
            // configs are built once here and reused by every Show.
            _hiddenVector3 = SurpriseItems.transform.localPosition;
            _shownVector3 = new Vector3(_hiddenVector3.x, _hiddenVector3.y + _panelHeight, _hiddenVector3.z);
            _showConfig = new GoTweenConfig().localPosition(_shownVector3).setEaseType(GoEaseType.ExpoInOut);
            _hideConfig = new GoTweenConfig().localPosition(_hiddenVector3).setEaseType(GoEaseType.ExpoInOut);
            _instance = this;
        }

        #region Controller
        public void Show(SurpriseContainerItemDTO item)
        {
            this._item = item;

            // Put back at the hidden position so the slide always starts from below, even if a
            // previous Show left the panel raised.
            this.SurpriseItems.transform.localPosition = _hiddenVector3;

            CollectBtn.gameObject.SetActive(false);
            this.SurpriseItems.gameObject.SetActive(false);
            // Picks the chest prefab by rarity. An unknown rarity only logs a message, and no
            // chest is spawned for that call.
            switch (_item.Rarity)
            {
                case ItemRarity.Common:
                    // The chest is created at the window's position shifted 10000 units along x.
                    _chestObj = Instantiate(CommonChest, transform.position + new Vector3(10000, 0, 0), Quaternion.identity);
                    break;
                case ItemRarity.Rare:
                    _chestObj = Instantiate(RareChest, transform.position + new Vector3(10000, 0, 0), Quaternion.identity);
                    break;
                case ItemRarity.Epic:
                    _chestObj = Instantiate(EpicChest, transform.position + new Vector3(10000, 0, 0), Quaternion.identity);
                    break;
                default:
                    Debug.Log("Unknown item rarity.");
                    break;
            }

            // The callback runs once the GUI has shown the window. With a null or empty
            // ObtainedItems, the Collect button and reward panel stay hidden.
            GameController.Instance.GUI.Show(WindowType.WindowSurprise, () =>
            {
                if (_item.ObtainedItems != null && _item.ObtainedItems.Count > 0)
                {
                    this.StartCoroutine(Wait());
                }
            });
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            // The chest spawned in Show is destroyed whenever the popup loses focus.
            Destroy(_chestObj);
        }

        //Wait until chest opens
        public System.Collections.IEnumerator Wait()
        {
            // Clears the previous reveal's rewards before new ones are added.
            NGUITools.DestroyChildren(ItemsGrid.transform);
            yield return new WaitForSeconds(2);

            this.CollectBtn.gameObject.SetActive(true);
            this.SurpriseItems.gameObject.SetActive(true);

            Go.to(this.SurpriseItems.transform, _tweenDuration, _showConfig);

            for (int i = 0; i < _item.ObtainedItems.Count; i++)
            {
                var rewardObject = NGUITools.AddChild(ItemsGrid.gameObject, ItemPrefab);
                var rewardController = rewardObject.GetComponent<RewardItemController>();


                // Delay is 0.75 × index + 0.5: item 0 at 0.5s, item 1 at 1.25s, item 2 at 2.0s.
                // Each entry tweens from 1.35 scale and −72° z-rotation back to its prefab state
                // over 3s.
                Go.from(rewardObject.transform, 3f, new GoTweenConfig()
                .setDelay(0.75f * i + 0.5f)
                .setEaseType(GoEaseType.ElasticOut)
                .scale(1.35f)
                .eulerAngles(new Vector3(0, 0, -72f)));

                rewardController.Initialize(_item.ObtainedItems[i]);
            }

            // Repositioned after every entry has been added.
            ItemsGrid.Reposition();
        }


        public override void Hide()
        {
            base.Hide();
            GameController.Instance.GameAudio.PlayUITopBarSound();
        }
        #endregion
    }
}
