/*
 * Holds the current user's server-sent state (currencies, unread counters, item dictionaries,
 * quests, achievements and seasonal event tallies) and derives profile and progress values from
 * it. The IUserProfileable members let profile views visit this object through Accept. Their
 * getters compute from local fields and from the global Models.group, Models.town and Models.con,
 * and most setters throw. Quest helpers find the tracked quest and, for client-side objectives,
 * start at most one AddQuestProgress action. rankProgress turns rankPoints into a percentage
 * between the rank thresholds in Models.con.ranks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.models.profiles;
using drataVio.models.types;
using Object = UnityEngine.Object;
using drataVio.core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using drataVio.core.actions;

namespace drataVio.models
{
	/// <summary>
	/// Contains all dynamic data the client needs for the current user.
	/// </summary>
	public sealed class User : ChangeEventSource<User>, IUserProfileable
	{
		public sealed class EasterEvent
		{
			public const string EGGS_NAME = "easterEggs";

			public int eggs;
			public int eggsNeeded;
		}

		public sealed class XmasEvent
		{
			public const string STARS_NAME = "xmasStars";

			public int stars;
			public int starsNeeded;
		}

		public sealed class UniqueReward
		{
			public global::models.types.Reward reward;
			public bool alreadyOwned;
		}

		public sealed class HalloweenEvent
		{
			public const string BAT_NAME = "halloweenBat";
			public const string PUMPKIN_NAME = "halloweenPumpkin";
			public const string SPIDER_NAME = "halloweenSpider";

			public int bats;
			public int batsNeeded;
			public int pumpkins;
			public int pumpkinsNeeded;
			public int spiders;
			public int spidersNeeded;
			public UniqueReward[] batsTopRewards;
			public UniqueReward[] pumpkinsTopRewards;
			public UniqueReward[] spidersTopRewards;
		}

		public sealed class UserAchievement : Achievement
		{
			public int progress;
			public DateTime? dtDone;
		}

		public sealed class UserDailyReward
		{
			public int offset;
			public int index;
			public DateTime dtNext;

			/// <summary>
			/// available turns true only once server time passes dtNext. From then on, the span
			/// handed to FormatTime in countdown is negative.
			/// </summary>
			[JsonIgnore] public bool available => App.ServerNow > dtNext;
			[JsonIgnore] public string countdown => Utilities.FormatTime(dtNext.Subtract(App.ServerNow));
		}

		public sealed class UserQuest : Quest
		{
			public sealed class QuestObjective
			{
				public class ClientObjective
				{
					/// <summary>
					/// Matched by name against an objective's clientType, so any server objective
					/// whose clientType is "texas" counts as this client objective.
					/// </summary>
					public static ClientObjective TEXAS = new ClientObjective
					{
						name = "texas"
					};


					public string name { get; private set; }
				}

				public int objectiveID;
				public string clientType;
				public float progress;
				public int required;

				/// <summary>
				/// progress is a float, so partial steps stay open. For example, progress 4.5 with
				/// required 5 is not completed.
				/// </summary>
				public bool completed => progress >= required;
				/// <summary>
				/// Localizes through the key "questObjective.{objectiveID}", filling the required
				/// and progress placeholders with N0-formatted numbers.
				/// </summary>
				public string description => Models.i18n.Get($"questObjective.{objectiveID}", "required", required.ToString("N0"), "progress", progress.ToString("N0"));

				public bool IsClientType(ClientObjective obj)
				{
					return clientType == obj.name;
				}
			}

			// web:
			public DateTime? dtEnd;
			public bool isNew;

			public QuestObjective[] objectives;

			/// <summary>
			/// Also true when objectives is empty, because All returns true for an empty sequence.
			/// </summary>
			public bool completed => objectives.All(x => x.completed);

			/// <summary>
			/// Compares against the global Models.user, not against the User that holds this quest.
			/// </summary>
			public bool IsTracked() => questID == Models.user.trackedQuestID;

			public float GetProgress()
			{
				// Counts finished objectives and ignores partial progress, so 2 of 3 done gives
				// about 0.667. With no objectives the float division 0/0 yields NaN.
				return (float) objectives.Count(x => x.completed) / objectives.Length;
			}

			public bool HasOpenClientObjective(QuestObjective.ClientObjective obj)
			{
				// Only unfinished objectives of the given client type count, so a finished one
				// never triggers more progress.
				return objectives.Any(x => !x.completed && x.IsClientType(obj));
			}

			/// <summary>
			/// First throws InvalidOperationException when every objective is done, so check
			/// completed before calling this.
			/// </summary>
			public QuestObjective GetNextObjective() => objectives.First(e => !e.completed);
		}

		public const int MIN_USERNAME_LENGTH = 3;
		public const int MAX_USERNAME_LENGTH = 31;

		public const int MIN_EMAIL_LENGTH = 5;
		public const int MAX_EMAIL_LENGTH = 63;

		// web:
		public int rankPoints; // latest value, after probably a battle occurred
		public string email;
		public int coin;
		public int partnerID;
		public bool hasEmail;
		public bool hasFacebook;
		public bool needsVerification;
		public bool mustAcceptTerms;
		public int numUnreadMessages;
		public int numUnreadAchievements;
		public int numUnreadQuests;
		public int numUnreadNews;
		public int numUnreadBattles;
		public int numFriendsPending;
		/// <summary>
		/// latestAchievements reads these values and picks entries with a dtDone by completion
		/// time.
		/// </summary>
		public Dictionary<int, UserAchievement> achievements;

		public UserDailyReward dailyReward;

		public Inventory inventory;
		public UserQuest[] quests;
		/// <summary>
		/// 0 means no quest is tracked; HasTrackedQuest and GetTrackedQuest both treat it that way.
		/// </summary>
		public int trackedQuestID;

		public Dictionary<string, bool> premiumItems;
		/// <summary>
		/// The boost factors below check only whether a key is present; they never read the
		/// DateTime value.
		/// </summary>
		public Dictionary<string, DateTime> durationItems;
		/// <summary>
		/// currentSkin returns the first key set to true in enumeration order. Dictionary order is
		/// unspecified, so at most one entry should be true.
		/// </summary>
		public Dictionary<string, bool> skinItems;
		public Dictionary<string, int> boosterItems;
		public Dictionary<string, bool> settings;
		public List<string> tutorial;

		/// <summary>
		/// Keys index Models.con.avatarItems. GetCurrentSex needs at least one true entry whose
		/// item sits in the avatar slot.
		/// </summary>
		public Dictionary<int, bool> avatarItems;

		/// <summary>
		/// The number of change opponent tokens the user currently has available.
		/// </summary>
		public int changeOpponentToken;

		/// <summary>
		/// The number of rewarded video token the user currently has available.
		/// </summary>
		public int rewardedVideoToken;

		public EasterEvent easterEvent;

		public XmasEvent xmasEvent;

		public HalloweenEvent halloweenEvent;

		/// <summary>
		/// townDecorations exposes only the keys whose value is true.
		/// </summary>
		public Dictionary<int, bool> townDecorationInventory;

		public bool hasPlayAccount;

		public bool bannedFromChat;

		public int challengeLevel;
		public int challengeRank;
		public int challengeRankPoints;
		public string currency;

		public bool hasActivePin;

		public override Models.Types type => Models.Types.user;

		#region IUserProfile
		public string name { get; set; }
		public string image { get; set; }
		/// <summary>
		/// Double dispatch: the view's Visit overload for User handles this object.
		/// </summary>
		public void Accept(IProfileView view)
        {
			view.Visit(this);
        }
		public int userID { get; set; }
		public int rank { get; set; }
		public IGroupProfile group {
			// Returns null without a group. hasGroup reads Models.group.groupID, so Models.group
			// must be set even when the user has no group.
			get => hasGroup ? Models.group : null;
			set => throw new NotImplementedException();
		}
		public int groupRank {
			// Looks up this user's own userID in the group's member table and returns 0 when there
			// is no group.
			get => hasGroup ? Models.group.members[userID].groupRank : 0;
			set => throw new NotImplementedException();
		}
		public Achievement[] latestAchievements
		{
			// Returns up to three completed achievements, newest dtDone first, cast to the base
			// Achievement type. Fewer are returned if fewer are done.
			get => achievements.Values.Where(x => x.dtDone != null).OrderByDescending(x => x.dtDone).Take(3).Cast<Achievement>().ToArray();
			set => throw new NotImplementedException();
		}
		public UserProfile.FriendStatus friendStatus
		{
			// The own profile has no friend relation to itself.
			get => UserProfile.FriendStatus.none;
			set => throw new NotImplementedException();
		}
		public int iteration { get; set; }
		public int[] townDecorations {
			// Example: the entries {4: true, 7: false} yield [4].
			get => townDecorationInventory.Where(e => e.Value).Select(e => e.Key).ToArray();
			set => throw new NotImplementedException();
		}
		public string[] builtBuildings {
			// Names of town buildings with a level above 0, read from the global town model.
			get => Models.town.buildings.Where(e => e.Value.level > 0).Select(e => e.Key).ToArray();
			set => throw new NotImplementedException();
        }
		public Dictionary<string, DateTime> townVisits
		{
			// Returns a new empty dictionary on each read, so changes to it are lost.
			get => new Dictionary<string, DateTime>(0);
			set => throw new NotImplementedException();
		}
		public int groupID
		{
			// Read straight from Models.group without checking hasGroup.
			get => Models.group.groupID;
			set => throw new NotImplementedException();
		}
		public string groupImage
		{
			// A null group image becomes the empty string.
			get => Models.group.image ?? "";
			set => throw new NotImplementedException();
		}

		#endregion

		#region Parsed Values
		/// <summary>
		/// A groupID of 0 or less means no group.
		/// </summary>
		public bool hasGroup => Models.group.groupID > 0;

		/// <summary>
		/// The current skin: the one set as true in skinItems, 'default' if none set.
		/// </summary>
		public string currentSkin {
            get
			{
				foreach (var skinItem in skinItems)
                {
					if (skinItem.Value)
                    {
						return skinItem.Key;
                    }
                }
				return "default";
			}
		}

		#endregion

		#region Rank Progress
		/// <summary>
		/// Percent progress toward the next rank. With ranks = [100, 300, 600], rank 1 and
		/// rankPoints 200: start is 100, the range is 200, the user's range is 100, giving 50. A
		/// rank of 3 or more returns 100. Points past the next threshold are capped at 100, and
		/// points below start give a negative result.
		/// </summary>
		public int rankProgress
		{
			get
			{
				int[] ranks = Models.con.ranks;

				// max progress reached, if rank >= count
				if (rank >= ranks.Length)
					return 100;

				// it is in percent and between rank intervals
				double start = rank == 0 ? 0 : ranks[rank - 1];
				double rankProgressRange = ranks[rank] - start;
				double userProgressRange = Math.Min(this.rankPoints - start, rankProgressRange);
				return (int) (userProgressRange / rankProgressRange * 100);
			}
		}
		#endregion

		#region Quest Util Methods
		/// <summary>
		/// Does not check that trackedQuestID is actually in quests. GetTrackedQuest's First throws
		/// if it is not.
		/// </summary>
		public bool HasTrackedQuest() => quests.Length > 0 && trackedQuestID > 0;

		public UserQuest GetTrackedQuest()
		{
			return quests.Length == 0 || trackedQuestID == 0 ? null : quests.First(x => x.questID == trackedQuestID);
		}


        public int GetCompletedQuestsCount() => quests.Count(x => x.completed);

        public void HandleClientQuestProgress(UserQuest.QuestObjective.ClientObjective obj)
        {
	        foreach (var q in quests)
	        {
		        // One AddQuestProgress steps every open objective of this type, so it runs once.
		        if (q.HasOpenClientObjective(obj))
		        {
			        new AddQuestProgress(obj).Run();
			        break;
		        }
	        }
        }
#endregion

		public bool CanJoinGroup()
		{
			// Joining and creating a group share one condition. Both need a "telegraph" entry in
			// Models.town.buildings, because the indexer throws KeyNotFoundException when it is
			// absent.
			return Models.town.buildings["telegraph"].level > 0;
		}

		public bool CanCreateGroup()
		{
			return Models.town.buildings["telegraph"].level > 0;
		}

		public double GetSalesBoostFactor()
		{
			// Returns the configured factor while the boost key is present and 1 otherwise, so
			// callers can always multiply by the result.
			return durationItems.ContainsKey("salesBoost") ? Models.con.game.salesBoostFactor : 1;
		}

		public double GetTransportSpeedFactor()
		{
			return durationItems.ContainsKey("transportSpeed") ? Models.con.game.transportSpeedFactor : 1;
		}

		public types.AvatarItem.Sex GetCurrentSex()
		{
			// First throws if no enabled item is in the avatar slot, and the
			// Models.con.avatarItems indexer throws for a key it lacks.
			return avatarItems.Where(e => e.Value).Select(e => Models.con.avatarItems[e.Key]).First(v => v.slot == Slot.avatar).sex;
		}

		/// <summary>
		/// Change the <c>LogLevel</c> to include <c>debug</c> and <c>info</c> in the console.
		/// </summary>
		public Log.LogLevel logLevel = Log.LogLevel.warn;
	}
}
