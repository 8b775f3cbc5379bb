/*
 * Checks the game's models against a local game server that is started for each test: the Slot and
 * Category types, trade prices, user, rank and quest rules, settings, rankings, inventory,
 * constant lookups, news and change notifications. xUnit makes a new instance for every Fact. Each
 * instance's constructor fixes the culture, resets the Host and starts a ServerFixture, which
 * loads every model, so each test begins from the seed state the server hands out. Static event
 * subscriptions are removed in finally blocks, and Dispose stops the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The models and data and the rules they rest on, against the server stand-in.
    /// </summary>
    public sealed class ModelsTests : IDisposable
    {
        /// <summary>
        /// Owned by this test instance. It is created in the constructor after Host.Reset and
        /// stopped in Dispose.
        /// </summary>
        private readonly ServerFixture _server;

        public ModelsTests()
        {
            // Forces the invariant culture so that numbers such as the trade prices are formatted
            // with a dot, whatever the machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Comes before the fixture so that the fixture's model load runs on a freshly reset
            // Host.
            Host.Reset();
            // Starting the fixture also loads all models, so every test finds them already filled.
            _server = new ServerFixture();
        }

        public void Dispose()
        {
            // Stops this test's server; xUnit calls this after each Fact.
            _server.Dispose();
        }

        [Fact]
        public void SlotAndCategoryRoundTripByNameAndOrder()
        {
            // Slot serializes as its name string, and deserializing that name yields the very same
            // instance, so slots can be compared by reference.
            Assert.Equal("\"head\"", JsonConvert.SerializeObject(Slot.head));
            Assert.Same(Slot.head, JsonConvert.DeserializeObject<Slot>("\"head\""));
            // Slots also convert to int, which gives their order: bg is 0, avatar 2 and frame 8.
            Assert.Equal(new[] { 0, 2, 8 }, new int[] { Slot.bg, Slot.avatar, Slot.frame });
            // Reversing SORTED_SLOTS and ordering by the slots themselves must give the list back,
            // so slots compare by that order and the list is ascending.
            Assert.Equal(Slot.SORTED_SLOTS, Slot.SORTED_SLOTS.Reverse().OrderBy(s => s));
            Assert.Same(Slot.badge, Slot.ByName("badge"));
            foreach (var slot in new[] { Slot.bg, Slot.stars, Slot.frame })
                Assert.Same(slot, JsonConvert.DeserializeObject<Slot>(JsonConvert.SerializeObject(slot)));
            // An unknown name throws ArgumentException rather than returning null.
            Assert.Throws<ArgumentException>(() => Slot.ByName("wheel"));

            Assert.Equal("\"decalTank\"", JsonConvert.SerializeObject(Category.decalTank));
            Assert.Same(Category.fork, JsonConvert.DeserializeObject<Category>("\"fork\""));
            // Category also converts to int; decalTank is 10.
            Assert.Equal(10, (int) Category.decalTank);
            Assert.Equal(Category.ALL_SORTED, Category.ALL_SORTED.Reverse().OrderBy(c => c));
            Assert.Same(Category.lamp, Category.ByName("lamp"));
            Assert.Throws<ArgumentException>(() => Category.ByName("wheel"));
            // A JSON null is rejected instead of yielding a null Category.
            Assert.ThrowsAny<Exception>(() => JsonConvert.DeserializeObject<Category>("null"));
        }

        [Fact]
        public void TradePricesCarryTheSalesBoost()
        {
            // FormatTradePrice looks each ware up by name. The seeded user holds a salesBoost
            // duration item, which is already included in these prices.
            Assert.Equal(new[] { "1.85", "18.8", "4.9", "60" },
                new[] { "fur", "gold", "wood", "cattle" }.Select(Models.all.FormatTradePrice));
            // money is not a tradeable ware, so asking for its price throws.
            Assert.Throws<ArgumentException>(() => Models.all.FormatTradePrice("money"));

            // Without the salesBoost entry, the fur price falls from 1.85 to 1.23.
            Models.user.durationItems.Remove("salesBoost");
            Assert.Equal("1.23", Models.all.FormatTradePrice("fur"));
        }

        [Fact]
        public void UserRules()
        {
            var user = Models.user;
            // The seeded user is halfway through the current rank, at 50 percent.
            Assert.Equal(50, user.rankProgress);
            Assert.Equal(1, user.GetTrackedQuest().questID);
            Assert.Equal(0f, user.GetTrackedQuest().GetProgress());
            Assert.Equal(1, user.GetCompletedQuestsCount());
            Assert.True(user.dailyReward.available);
            Assert.Equal("desert", user.currentSkin);
            // With no transportSpeed duration item the factor is 1. Adding the entry, even stamped
            // at the current time, makes it 2.
            Assert.Equal(1, user.GetTransportSpeedFactor());
            user.durationItems["transportSpeed"] = DateTime.UtcNow;
            Assert.Equal(2, user.GetTransportSpeedFactor());
            Assert.Equal(drataVio.models.types.AvatarItem.Sex.male, user.GetCurrentSex());
            // latestAchievements keep the order 2, 3, 1 rather than sorting by id.
            Assert.Equal(new[] { 2, 3, 1 }, user.latestAchievements.Select(a => a.acvID));
            Assert.Equal(new[] { 1 }, user.townDecorations);
            Assert.Contains("telegraph", user.builtBuildings);
            Assert.DoesNotContain("doc", user.builtBuildings);
            // For the seeded user both hasGroup and CanJoinGroup are true, and the group rank is
            // 1.
            Assert.True(user.hasGroup && user.CanJoinGroup());
            Assert.Equal(1, user.groupRank);

            // The client's objective goes to the server, whose answer completes it.
            user.HandleClientQuestProgress(User.UserQuest.QuestObjective.ClientObjective.TEXAS);
            Assert.Equal(0.5f, Models.user.GetTrackedQuest().GetProgress());
            Assert.False(Models.user.quests[0].HasOpenClientObjective(User.UserQuest.QuestObjective.ClientObjective.TEXAS));

            // The next daily reward counts down; without a group there is no group rank.
            Models.user.dailyReward.dtNext = drataVio.App.ServerNow.AddHours(2);
            // Moving dtNext two hours ahead makes the reward unavailable. Its countdown then
            // equals two hours formatted by FormatTime.
            Assert.False(Models.user.dailyReward.available);
            Assert.Equal(drataVio.core.Utilities.FormatTime(TimeSpan.FromHours(2)), Models.user.dailyReward.countdown);
            // Zeroing the group id makes Models.user.group null, and groupRank then falls back to
            // 0.
            Models.group.groupID = 0;
            Assert.Null(Models.user.group);
            Assert.Equal(0, Models.user.groupRank);
        }

        [Fact]
        public void RankProgressAtBothEndsAndCapped()
        {
            var user = Models.user;
            // Rank 0 with 50 points gives 50 percent progress.
            user.rank = 0;
            user.rankPoints = 50;
            Assert.Equal(50, user.rankProgress);
            user.rank = 2;
            // Rank 2 with 900 points reaches past the rank's span, so the progress is capped at
            // 100.
            user.rankPoints = 900;
            Assert.Equal(100, user.rankProgress);
            // A rank equal to the number of configured ranks is one past the last index. It still
            // reports 100 instead of failing on the missing next rank.
            user.rank = Models.con.ranks.Length;
            Assert.Equal(100, user.rankProgress);
        }

        [Fact]
        public void SettingsGoThroughTheServer()
        {
            // Collects each value passed to Changed, so the test sees both how many notifications
            // fired and what they carried.
            var changes = new List<bool>();
            Settings.SOUND.Changed += changes.Add;
            try
            {
                Assert.True(Settings.SOUND.IsEnabled());
                // Setting the value already held raises no Changed event. Only the toggle that
                // follows does, so changes ends as the single false.
                Settings.SOUND.SetValue(true);
                Settings.SOUND.ToggleValue();
                Assert.False(Settings.SOUND.IsEnabled());
                // The toggle also reaches the user's settings map under the key sound.
                Assert.False(Models.user.settings["sound"]);
                Assert.Equal(new[] { false }, changes);
            }
            finally
            {
                // SOUND is static, so the handler must be removed here or it would stay subscribed
                // for later tests.
                Settings.SOUND.Changed -= changes.Add;
            }
            // SaveLocally writes to PlayerPrefs under settings.sound, which is SOUND's
            // dataStoreName. An int is stored as given, and true is stored as 1.
            Settings.SOUND.SaveLocally(7);
            Assert.Equal(7, PlayerPrefs.GetInt("settings.sound"));
            Settings.SOUND.SaveLocally(true);
            Assert.Equal(1, PlayerPrefs.GetInt(Settings.SOUND.dataStoreName));
        }

        [Fact]
        public void RankingsRewardsAndIcons()
        {
            foreach (var name in new[] { "battle", "challenge", "town", "group", "hof", "groupHof", "happening", "groupHappening" })
            {
                // Each ranking name parses and prints back unchanged.
                Assert.Equal(name, Ranking.FromString(name).ToString());
            }
            Assert.Same(Ranking.GroupHof, Ranking.FromString("groupHof"));
            // Unknown ranking names throw InvalidOperationException, whereas Slot and Category
            // throw ArgumentException.
            Assert.Throws<InvalidOperationException>(() => Ranking.FromString("week"));

            // Rewards fall with position: the hall of fame pays 500, 300 and 200 to the top three
            // and 100 at position 4.
            Assert.Equal(new[] { 500, 300, 200, 100 }, new[] { 1, 2, 3, 4 }.Select(Ranking.GetHofReward));
            Assert.Equal(new[] { 400, 250, 150, 75 }, new[] { 1, 2, 3, 10 }.Select(Ranking.GetGroupHofReward));
            Assert.Equal(new[] { 300, 200, 100, 50 }, new[] { 1, 2, 3, 10 }.Select(Ranking.GetHappeningReward));
            Assert.Equal(new[] { 250, 150, 80, 40 }, new[] { 1, 2, 3, 10 }.Select(Ranking.GetGroupHappeningReward));
            // Each position maps to the sprite numbered one below it, so position 1 uses
            // positionIcons/0.
            Assert.Equal(new[] { "positionIcons/0", "positionIcons/1", "positionIcons/2", "positionIcons/3" },
                new[] { 1, 2, 3, 4 }.Select(p => Ranking.GetPositionSprite(p).name));
        }

        [Fact]
        public void InventoryUnitsConstructionTimeAndAvatarChoices()
        {
            // The seeded inventory holds 2 of the units item.
            Assert.Equal(2, Models.user.inventory.GetUnitsItem().amount);
            Assert.Equal(new[] { 1 }, Inventory.GetConstructionTimeOptions().Select(e => e.nextID));
            // Head items: 30 is owned, 31 is the other sex's, 32 fits.
            Assert.Equal(new[] { 32 }, Inventory.GetAvatarItemChoiceOptions("head").Select(i => i.id));

            // Once its amount drops to 0, GetUnitsItem returns null, treating the item as absent.
            Models.user.inventory.items[0].amount = 0;
            Assert.Null(Models.user.inventory.GetUnitsItem());
        }

        [Fact]
        public void ConstantsLookups()
        {
            // Assert.Same shows that GetAcvCon returns the very object held in the constants.
            Assert.Same(Models.con.achievements[2], Achievement.GetAcvCon(2));
            Assert.Equal(3, Models.user.achievements[1].GetCon().maxStage);
            Assert.Equal(1, Models.user.quests[0].GetCon().questID);
            // Unknown ids throw KeyNotFoundException for achievements and quests alike.
            Assert.Throws<KeyNotFoundException>(() => Achievement.GetAcvCon(99));
            Assert.Throws<KeyNotFoundException>(() => new Quest { questID = 99 }.GetCon());
        }

        [Fact]
        public void NewsFromTheServer()
        {
            GetNewsData.Result result = null;
            // result is read on the next line, so Run has already passed the parsed answer to the
            // callback by the time it returns.
            new GetNewsData().Run(r => result = r);
            Assert.Equal("Fair in town", result.news.title);
            Assert.False(result.news.IsEmpty());
            Assert.Equal(new[] { "Calamity", "Doc" }, result.hofUsers.Select(u => u.name));
            Assert.Equal("Dry Gulch Riders", result.groupWar.winner);

            // A News with no fields counts as empty, but an empty-string message already makes it
            // non-empty, so IsEmpty tests for null rather than for blank text.
            Assert.True(new GetNewsData.News().IsEmpty());
            Assert.False(new GetNewsData.News { message = "" }.IsEmpty());
        }

        [Fact]
        public void ChangeEventsAndListeners()
        {
            var calls = new List<Models.Types>();
            // Kept in a variable so that the same delegate instance can be removed later.
            Action<Models.Types> listener = calls.Add;
            int towns = 0;
            Action onTown = () => towns++;
            // Both registrations fire once straight away: the listener with the combined flags,
            // and the town handler.
            Models.AddListener(Models.Types.user | Models.Types.wares, listener);
            Town.Changed += onTown;
            try
            {
                Assert.Equal(new[] { Models.Types.user | Models.Types.wares }, calls);
                Assert.Equal(1, towns);

                // Unloading a transport notifies Town.Changed but does not call this listener.
                new UnloadTransport("wood").Run();
                Assert.Single(calls);
                Assert.Equal(2, towns);

                // Transferring wares calls the listener with wares alone, not with the full mask
                // it asked for.
                new TransferWares("bakery").Run();
                Assert.Equal(Models.Types.wares, calls[1]);
            }
            finally
            {
                Models.RemoveListener(listener);
                Town.Changed -= onTown;
            }
            // After removal the tailor transfer reaches neither handler: calls stays at 2 and
            // towns stays at 3, the count the bakery transfer left.
            new TransferWares("tailor").Run();
            Assert.Equal(2, calls.Count);
            Assert.Equal(3, towns);
        }
    }
}
