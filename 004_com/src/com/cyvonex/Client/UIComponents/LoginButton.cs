/*
 * One sign-in button of the choose-player window: shows its profile provider and, when clicked,
 * signs in through that provider and registers the signed-in user with the lobby, which loads the
 * session. The UI mask stays up until the avatar is loaded (WindowChoosePlayer hides it).
 */
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UserProfile;
using com.cyvonex.Shared.Types.UserProfile;
using UnityEngine;

namespace com.cyvonex.Client.UIComponents
{
    public class LoginButton : MonoBehaviour
    {
        public UILabel Label;
        public UI2DSprite Icon;

        /// <summary>
        /// Set while a sign-in runs so repeated clicks start no second one; only a failed sign-in
        /// or another Initialize call clears it.
        /// </summary>
        private bool _signingIn;

        public ProfileProviderType Provider { get; private set; }

        public void Initialize(ProfileProviderType provider)
        {
            Provider = provider;
            _signingIn = false;
            if (Label != null)
            {
                // Default is labelled as guest play; any other provider shows its enum name, so
                // Imvu gives "Sign in with Imvu".
                Label.text = provider == ProfileProviderType.Default ? "Play as guest" : "Sign in with " + provider;
            }
            if (Icon != null)
            {
                Icon.sprite2D = SpriteLoader.LoadSpriteForProfilePlatform(provider);
            }
        }

        public void LoginClicked()
        {
            if (_signingIn)
            {
                return;
            }

            // Each click builds a fresh provider. An enum value with no case yields null, which
            // shows an error and leaves the flag and the mask unchanged.
            BaseProfileProvider profileProvider = CreateProvider(Provider);
            if (profileProvider == null)
            {
                UIStatus.Show(UIStatusType.Error, "Sign in with " + Provider + " is not supported.");
                return;
            }

            _signingIn = true;
            ShowMask("Signing in...");
            // A rejection from SignIn, or an exception thrown by Register, reaches Catch, which
            // reopens the button and removes the mask. On success both stay set.
            profileProvider.SignIn()
                .Then(usrData => LobbyAPI.Instance.Register(usrData))
                .Catch(ex =>
                {
                    _signingIn = false;
                    HideMask();
                    UIStatus.Show(UIStatusType.Error, "Sign in with " + Provider + " failed: " + ex.Message);
                });
        }

        private static BaseProfileProvider CreateProvider(ProfileProviderType provider)
        {
            switch (provider)
            {
                case ProfileProviderType.Default:
                    return new DefaultProfileProvider();
                case ProfileProviderType.Imvu:
                    return new IMVUProfileProvider();
                case ProfileProviderType.GooglePlayGames:
                    return new GooglePlayGamesProfileProvider();
                case ProfileProviderType.AppleGameCenter:
                    return new AppleGameCenterProfileProvider();
                default:
                    return null;
            }
        }

        private static void ShowMask(string message)
        {
            // Skips quietly when there is no GameController or it has no mask, so signing in still
            // works without one.
            if (GameController.Instance != null && GameController.Instance.UIMask != null)
            {
                GameController.Instance.UIMask.Show(message);
            }
        }

        private static void HideMask()
        {
            if (GameController.Instance != null && GameController.Instance.UIMask != null)
            {
                GameController.Instance.UIMask.Hide();
            }
        }
    }
}
