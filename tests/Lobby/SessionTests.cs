/*
 * Tests for what registration gives a new player, for finding that player again after a restart,
 * and for the profile providers listed in the app settings. Each test uses its own LobbyFixture.
 */
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.App;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Types.UserProfile;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class SessionTests
    {
        [Fact]
        public void RegisterMakesANewWarriorAndFindsItAgainAfterARestart()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();

                Assert.NotNull(session);
                // A new player starts with 100 gold, 30 energy and the levels L-1 and L0.
                Assert.Equal(100, session.Wallet["Gold"]);
                Assert.Equal(30, session.Wallet["Energy"]);
                Assert.Contains(session.Levels, l => l.LevelId == "L-1");
                Assert.Contains(session.Levels, l => l.LevelId == "L0");
                // The session returned by sign-in is the same object carried by the
                // SessionLoadedEventArgs event.
                Assert.Same(session, lobby.Last<SessionLoadedEventArgs>().SessionData);

                lobby.Restart();
                InGamePlayerDTO again = lobby.SignInAndRegister();
                // After a restart the same player id comes back, so sign-in reuses the stored
                // player and does not register a new one.
                Assert.Equal(session.PlayerId, again.PlayerId);
            }
        }

        [Fact]
        public void AppSettingsListTheDefaultProfileProvider()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.Lobby.GetAppSettings();

                // Only the default profile provider is offered, and in exactly that list.
                Assert.Equal(new[] { ProfileProviderType.Default },
                    lobby.Lobby.AppSettings.AvailableProfileProviders.Select(p => p.ProviderType));
            }
        }
    }
}
