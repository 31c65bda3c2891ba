/*
 * Tests for daily reward claims, tutorial progress, loading with null collections, and paid level
 * and PvP plays. Each test builds its own LobbyFixture and disposes it through a using block. The
 * tests drive the lobby client, change stored players through PlayerServer, and read results back
 * through Player() and the last recorded client event of a given type. Restart followed by a
 * second SignInAndRegister shows which state survives in storage rather than only in the running
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Tutorials;
using com.cyvonex.Server;
using com.cyvonex.Server.Core.Db;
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
                // The first claim lands on cycle index 0 and puts a HealthPotion into an inventory
                // slot.
                Assert.Equal(0, first.RewardSession.CurrentRewardCycleIndex);
                Assert.Contains(lobby.Player().InventorySlots, s => s.CurrentItemId == "HealthPotion");

                lobby.Lobby.ClaimAllRewards();
                // Assert.Same proves that the second claim in the same cycle raised no new
                // RewardsClaimedEventArgs, because the last recorded event is still the first one.
                Assert.Same(first, lobby.Last<RewardsClaimedEventArgs>());

                PlayerInstance player = lobby.Player();
                // Moving the last reward time 25 hours back and saving it lets the next claim
                // count as a new cycle on the server.
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-25);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                // Cycle index 1 credits energy: registration gives 30, so the claim added 10 to
                // reach 40, and the balance event is a credit.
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
                // A new player has exactly one tutorial with at least two steps; Single throws if
                // the count differs.
                PlayerTutorialInstance tutorial = lobby.Player().TutorialsSession.Single();
                string first = tutorial.Steps[0].Id, second = tutorial.Steps[1].Id;

                // The order of calls matters: start the tutorial, start and complete the first
                // step, start the second step, then complete the tutorial without completing that
                // step.
                lobby.Lobby.StartTutorial(tutorial.Id);
                lobby.Lobby.StartTutorialStep(tutorial.Id, first);
                lobby.Lobby.CompleteTutorialStep(tutorial.Id, first);
                lobby.Lobby.StartTutorialStep(tutorial.Id, second);
                lobby.Lobby.CompleteTutorial(tutorial.Id);
                // Restarting and signing in again proves that the progress was stored and not only
                // held in the running session.
                lobby.Restart();
                lobby.SignInAndRegister();

                tutorial = lobby.Player().TutorialsSession.Single();
                Assert.True(tutorial.IsStarted && tutorial.IsCompleted);
                Assert.True(tutorial.Steps[0].IsCompleted && !tutorial.Steps[0].IsCurrent);
                // Completing the tutorial does not complete the step that was current; it stays
                // current and unfinished.
                Assert.True(tutorial.Steps[1].IsCurrent && !tutorial.Steps[1].IsCompleted);

                lobby.Lobby.SkipTutorials();
                Assert.True(lobby.Player().TutorialsSession.Single().IsSkipped);
            }
        }

        [Fact]
        public void ATutorialWithoutStepsIsGivenToANewPlayerWithAnEmptyStepList()
        {
            using (var lobby = new LobbyFixture())
            {
                // The tutorial definition's Steps is set to null before registration, so the
                // player's tutorial must still get an empty step list rather than null.
                ServerDatabaseProvider.DefinitionsDb.GetAll<Tutorial>().Single().Steps = null;
                lobby.SignInAndRegister();
                PlayerTutorialInstance tutorial = lobby.Player().TutorialsSession.Single();

                // Starting an unknown step id on a tutorial with no steps must not add a step.
                lobby.Lobby.StartTutorialStep(tutorial.Id, "none");

                Assert.Empty(lobby.Player().TutorialsSession.Single().Steps);
            }
        }

        [Fact]
        public void APackageWithoutItemsAndASessionWithoutPackagesStillLoad()
        {
            using (var lobby = new LobbyFixture())
            {
                // A reward cycle entry with null Items can still be claimed, and the claim lands
                // on index 0.
                RewardServer.Instance.Settings.RewardCycle[0].Items = null;
                lobby.SignInAndRegister();
                lobby.Lobby.ClaimAllRewards();
                Assert.Equal(0, lobby.Last<RewardsClaimedEventArgs>().RewardSession.CurrentRewardCycleIndex);

                PlayerInstance player = lobby.Player();
                // Null reward packages are saved so that the next sign-in has to load them;
                // NotNull shows it still returns a session.
                player.RewardsSession.RewardPackages = null;
                PlayerServer.Instance.SavePlayer(player);

                Assert.NotNull(lobby.SignInAndRegister());
            }
        }

        [Fact]
        public void ALevelPlayIsPaidForAndItsCollectedItemsAreStashed()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                // The level row is looked up by its LevelId "L-1", but the play is requested with
                // that row's instance Id.
                string level = session.Levels.Single(l => l.LevelId == "L-1").Id;

                TryInitializePlayResult play = PlayServer.Instance.RequestLevelPlay(lobby.Lobby.SessionData.PlayerId, level, PlayDifficulty.Normal);

                // An unknown player id is refused with PlayerNotFound.
                Assert.Equal((int)ResultCode.PlayerNotFound, PlayServer.Instance.RequestLevelPlay("nobody", level, PlayDifficulty.Normal).StatusCode);
                Assert.Equal((int)ResultCode.OperationSuccessful, play.StatusCode);
                // A level play costs one energy: 30 at registration, 29 after the request.
                Assert.Equal(29, lobby.Player().Wallet["Energy"]);
                Assert.Equal(new[] { "Wolf", "Wolf" }, play.LevelData.Enemies.Select(e => e.CharacterId));
                Assert.Single(play.LevelData.Neutrals);
                Assert.Equal("Barrel", play.LevelData.LootContainers.Single().LootContainerId);

                // The barrel's gold was generated for this play, the potion was not; the client's wallet only shows what it holds
                lobby.Lobby.SessionData.Wallet["Energy"] = 29;
                // Setting the client's gold to 5000 has no effect on the server, which ends with
                // its own 100 plus the barrel's gold.
                lobby.Lobby.SessionData.Wallet["Gold"] = 5000;
                InGameLootItemDTO gold = play.LevelData.LootContainers.Single().ItemInstances.Single();
                // The potion uses an instance id that this play never generated, so it is not
                // stashed.
                var collected = new List<InGameLootItemDTO> { gold, new InGameLootItemDTO { InstanceId = "potion", ItemId = "HealthPotion", AmountToCollect = 1 } };
                TryPlayDataSaveResult saved = PlayServer.Instance.SavePlayData(lobby.Lobby.SessionData, collected.ToArray());

                Assert.Equal((int)ResultCode.OperationSuccessful, saved.StatusCode);
                // Registration gives 100 gold, so the stored wallet and the returned session both
                // hold 100 plus the barrel item's amount.
                Assert.Equal(100 + gold.AmountToCollect, lobby.Player().Wallet["Gold"]);
                Assert.Equal(100 + gold.AmountToCollect, saved.UpdatedSession.Wallet["Gold"]);
                Assert.Equal(29, lobby.Player().Wallet["Energy"]);
                Assert.DoesNotContain(lobby.Player().InventorySlots, s => s.CurrentItemId == "HealthPotion");
            }
        }

        [Fact]
        public void EachKillRewardOfAnEnemyCanDrop()
        {
            using (var lobby = new LobbyFixture())
            {
                string playerId = lobby.SignInAndRegister().PlayerId;
                PlayerInstance player = lobby.Player();
                // Level "L1" is a different row from "L-1"; the test unlocks it and saves the
                // player before requesting plays.
                PlayerLevelInstance level = player.Levels.Single(l => l.LevelId == "L1");
                level.IsUnlocked = true;
                PlayerServer.Instance.SavePlayer(player);

                var drops = new HashSet<string>();
                // The kill reward is picked per play, so ten plays are requested to see every
                // possible drop. Each BanditMelee carries exactly one reward item, or Single
                // throws.
                for (int i = 0; i < 10; i++)
                    foreach (InGameEnemyDTO bandit in PlayServer.Instance.RequestLevelPlay(playerId, level.Id, PlayDifficulty.Normal).LevelData.Enemies.Where(e => e.CharacterId == "BanditMelee"))
                        drops.Add(bandit.RewardItems.Single().ItemId);

                // Sorting the set makes the comparison independent of the order in which the drops
                // appeared.
                Assert.Equal(new[] { "Gold", "HealthPotion" }, drops.OrderBy(d => d));
            }
        }

        [Fact]
        public void APvPPlayIsPaidForAndItsWinGrantsNoRewardsTheServerDidNotGenerate()
        {
            using (var lobby = new LobbyFixture())
            {
                string playerId = lobby.SignInAndRegister().PlayerId;

                Assert.Equal((int)ResultCode.PlayerNotFound, PlayServer.Instance.RequestPvPPlay("nobody", "Arena").StatusCode);
                Assert.Equal((int)ResultCode.OperationSuccessful, PlayServer.Instance.RequestPvPPlay(playerId, "Arena").StatusCode);
                // A PvP play costs two energy: 30 at registration, 28 after one successful
                // request.
                Assert.Equal(28, lobby.Player().Wallet["Energy"]);

                // The client claims a GoldPack that the server never generated for this play. No
                // item is collected and gold stays at the registration value of 100.
                var claimed = new[] { new InGameLootItemDTO { InstanceId = "pack", ItemId = "GoldPack", AmountToCollect = 100 } };
                TryPvPDataSaveResult saved = PlayServer.Instance.SavePvPData(playerId, claimed);

                Assert.Equal((int)ResultCode.OperationSuccessful, saved.StatusCode);
                Assert.Empty(saved.CollectedItemIds);
                Assert.Equal(100, lobby.Player().Wallet["Gold"]);
            }
        }
    }
}
