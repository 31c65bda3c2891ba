/*
 * Gives a window a set of tabs found among its children: TabButtons and TabControllers are
 * numbered by their order in the hierarchy, so button i selects controller i. Awake wires button
 * clicks to SelectTab and opens tab 0. SelectTab fades the old tab out and the new one in through
 * an alpha transition, switches the matching buttons and raises OnActiveTabChange. Show, focus and
 * unfocus calls on the window are passed on to the tabs.
 */
using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.UI.Transitions;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public abstract class BaseTabbedWindow : BaseWindow
    {
        #region PROPERTIES

        public delegate void TabSelectedEvent(TabController tab);

        public event TabSelectedEvent OnActiveTabChange;

        protected TabController[] Tabs;
        protected TabButton[] TabButtons;
        /// <summary>
        /// Null until a tab has been selected.
        /// </summary>
        private TabController _activeTab;

        private AbstractTransition _transitionEngine;

        #endregion

        #region UNITY METHODS

        protected override void Awake()
        {
            base.Awake();

            _transitionEngine = new AlphaTransition();

            // Passing true includes inactive children, so hidden tabs and buttons still get an
            // index.
            TabButtons = GetComponentsInChildren<TabButton>(true);
            
            if (TabButtons != null)
            {
                for (int i = 0; i < TabButtons.Length; ++i)
                {
                    var tab = TabButtons[i];
                    if (tab != null)
                    {
                        tab.Initialize(i);
                        tab.OnClicked += OnTabButtonClicked;
                    }
                }
            }

            Tabs = GetComponentsInChildren<TabController>(true);
            if (Tabs != null)
            {
                for (int i = 0; i < Tabs.Length; ++i)
                {
                    var tab = Tabs[i];
                    if (tab != null)
                        tab.Initialize(i);
                }
            }

            // Runs after both arrays are numbered; with no tabs, the range check in SelectTab
            // makes this call do nothing.
            SelectTab(0);
        }

        private void OnTabButtonClicked(int id)
        {
            if (_activeTab == null || (_activeTab != null && _activeTab.Id != id))
            {
                SelectTab(id);
            }
        }

        #endregion

        #region METHODS

        public void SelectTab(int index)
        {
            // Out-of-range indexes and reselecting the active tab return early without raising
            // OnActiveTabChange.
            if (index < 0 || index > Tabs.Length - 1 || (_activeTab != null && index == _activeTab.Id))
                return;

            if (_activeTab != null)
            {
                // Copied to a local so the hide callback deactivates the old tab even after
                // _activeTab is reassigned below.
                var tmpActiveTab = _activeTab;

                _transitionEngine.Hide(tmpActiveTab.transform, t => tmpActiveTab.Deactivate());

                // The button is looked up by the tab's Id, which relies on buttons and controllers
                // sharing the same child order.
                var tabButton = TabButtons[_activeTab.Id];
                if (tabButton != null)
                    tabButton.Deactivate();
            }

            _activeTab = Tabs[index];
            if (_activeTab != null)
            {
                _activeTab.Activate();

                _transitionEngine.Show(_activeTab.transform);

                var tabButton = TabButtons[_activeTab.Id];
                if (tabButton != null)
                    tabButton.Activate();

                // Every other tab is hidden as well, not just the previous one, so only the new
                // tab stays visible.
                var lstOfOtherTabs = Tabs.Where(tab => tab.Id != _activeTab.Id).ToList();

                foreach (var tab in lstOfOtherTabs)
                {
                    var otherTab = tab;
                    _transitionEngine.Hide(otherTab.transform, t => otherTab.Deactivate());
                }
            }

            if (OnActiveTabChange != null)
                OnActiveTabChange(_activeTab);
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();

            //initialize tabs after the parent, this way they can use
            //api calls from the parent, e.g BaseIAPWindow
            foreach (var tab in Tabs)
            {
                tab.OnParentInit();
            }
        }

        public override void OnFocused()
        {
            base.OnFocused();

            // Only the active tab hears about focus changes, while every tab gets OnParentInit.
            if (_activeTab != null)
                _activeTab.OnParentFocused();
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();

            if (_activeTab != null)
                _activeTab.OnParentUnfocused();
        }

        #endregion
    }
}
