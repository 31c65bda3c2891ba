using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class ProgressTests
    {
        [Fact]
        public void RewardsAreClaimedOncePerCycle()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();

                lobby.Lobby.ClaimAllRewards();
                RewardsClaimedEventArgs first = lobby.Last<RewardsClaimedEventArgs>();
                Assert.Equal(0, first.RewardSession.CurrentRewardCycleIndex);
                Assert.Contains(lobby.Player().InventorySlots, s => s.CurrentItemId == "HealthPotion");

                lobby.Lobby.ClaimAllRewards();
                Assert.Same(first, lobby.Last<RewardsClaimedEventArgs>());

                PlayerInstance player = lobby.Player();
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-25);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                Assert.Equal(1, lobby.Last<RewardsClaimedEventArgs>().RewardSession.CurrentRewardCycleIndex);
                Assert.Equal(40, lobby.Player().Wallet["Energy"]);
                Assert.Equal(BalanceChangeType.Credit, lobby.Last<BalanceChangeEventArgs>().ChangeType);
            }
        }

        [Fact]
        public void TutorialProgressIsSavedOnThePlayer()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                PlayerTutorialInstance tutorial = lobby.Player().TutorialsSession.Single();
                string first = tutorial.Steps[0].Id, second = tutorial.Steps[1].Id;

                lobby.Lobby.StartTutorial(tutorial.Id);
                lobby.Lobby.StartTutorialStep(tutorial.Id, first);
                lobby.Lobby.CompleteTutorialStep(tutorial.Id, first);
                lobby.Lobby.StartTutorialStep(tutorial.Id, second);
                lobby.Lobby.CompleteTutorial(tutorial.Id);
                lobby.Restart();
                lobby.SignInAndRegister();

                tutorial = lobby.Player().TutorialsSession.Single();
                Assert.True(tutorial.IsStarted && tutorial.IsCompleted);
                Assert.True(tutorial.Steps[0].IsCompleted && !tutorial.Steps[0].IsCurrent);
                Assert.True(tutorial.Steps[1].IsCurrent && !tutorial.Steps[1].IsCompleted);

                lobby.Lobby.SkipTutorials();
                Assert.True(lobby.Player().TutorialsSession.Single().IsSkipped);
            }
        }

        [Fact]
        public void ALevelPlayIsPaidForAndItsCollectedItemsAreStashed()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                string level = session.Levels.Single(l => l.LevelId == "L-1").Id;

                TryInitializePlayResult play = PlayServer.Instance.RequestLevelPlay(lobby.Lobby.SessionData.PlayerId, level, PlayDifficulty.Normal);

                Assert.Equal((int)ResultCode.OperationSuccessful, play.StatusCode);
                Assert.Equal(29, lobby.Player().Wallet["Energy"]);
                Assert.Equal(new[] { "Wolf", "Wolf" }, play.LevelData.Enemies.Select(e => e.CharacterId));
                Assert.Single(play.LevelData.Neutrals);
                Assert.Equal("Barrel", play.LevelData.LootContainers.Single().LootContainerId);

                lobby.Lobby.SessionData.Wallet["Energy"] = 29;
                var collected = new List<InGameLootItemDTO> { new InGameLootItemDTO { ItemId = "HealthPotion", AmountToCollect = 1 } };
                TryPlayDataSaveResult saved = PlayServer.Instance.SavePlayData(lobby.Lobby.SessionData, collected.ToArray());

                Assert.Equal((int)ResultCode.OperationSuccessful, saved.StatusCode);
                Assert.Contains(lobby.Player().InventorySlots, s => s.CurrentItemId == "HealthPotion");
            }
        }
    }
}
