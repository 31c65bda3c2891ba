/*
 * Start window that lists one login button per profile provider from LobbyAPI's app settings.
 * Awake clears the grid of its design-time children. OnFocused adds a button for each provider and
 * starts login at once when there is only one. ProcessAvatarLoaded moves on to the map window and
 * hides the UI mask.
 */
using UnityEngine;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UIComponents;
using com.cyvonex.Shared;
using com.cyvonex.Shared.UI;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowChoosePlayer : BaseWindow
    {
        public UIGrid ButtonsGrid;
        public GameObject LoginButtonPrefab;

        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowChoosePlayer;
            }
        }

        public override bool? ShowTopMenuBar
        {
            get
            {
                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            NGUITools.DestroyChildren(ButtonsGrid.transform);
        }
        
        public override void OnFocused()
        {
            base.OnFocused();
            var appSettings = LobbyAPI.Instance.AppSettings;
            if(appSettings != null)
            {
                foreach(var provider in appSettings.AvailableProfileProviders)
                {
                    var loginButtonObject = NGUITools.AddChild(ButtonsGrid.gameObject, LoginButtonPrefab);
                    var item = loginButtonObject.GetComponent<LoginButton>();
                    item.Initialize(provider.ProviderType);
                    // With exactly one provider, login starts without waiting for a click.
                    if (appSettings.AvailableProfileProviders.Count == 1)
                    {
                        item.LoginClicked();
                    }
                }
                ButtonsGrid.Reposition();
            }
        }

        public void ProcessAvatarLoaded()
        {
            GameController.Instance.WindowMapShow();
            GameController.Instance.UIMask.Hide();
        }
    }
}
