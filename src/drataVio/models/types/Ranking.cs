/*
 * Defines eight ranking kinds as fixed instances with flags for group, hall of fame and happening,
 * and FromString maps a type string back to its instance. Static helpers return coin rewards from
 * Models.con.game by position. Places 1 to 3 have their own values, and every other position,
 * including 0 or positions past ten, gets the top-ten value. GetPositionSprite follows the same
 * split to choose an icon.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace drataVio.models.types
{
	public sealed class Ranking
	{
		public string typeString { get; private set; }

		public bool isGroup { get; private set; }
		public bool isHof { get; private set; }
		public bool isHappening { get; private set; }

		public static readonly Ranking
			Battle = new Ranking { typeString = "battle" },
			Challenge = new Ranking { typeString = "challenge" },
			Town = new Ranking { typeString = "town" },
			Group = new Ranking { typeString = "group", isGroup = true },
			Hof = new Ranking { typeString = "hof", isHof = true },
			GroupHof = new Ranking { typeString = "groupHof", isGroup = true, isHof = true },

			Happening = new Ranking { typeString = "happening", isGroup = false, isHappening = true},
			GroupHappening = new Ranking { typeString = "groupHappening", isGroup = true, isHappening = true};

		/// <summary>
		/// The private constructor keeps the set closed to the eight instances, so identity
		/// comparisons between them hold.
		/// </summary>
		private Ranking() { }

		public override string ToString()
		{
			return typeString;
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "Battle" and null both end in
		/// InvalidOperationException.
		/// </summary>
		public static Ranking FromString(string typeString)
		{
			if (typeString == Battle.typeString)
				return Battle;
			if (typeString == Challenge.typeString)
				return Challenge;
			if (typeString == Town.typeString)
				return Town;
			if (typeString == Group.typeString)
				return Group;
			if (typeString == Hof.typeString)
				return Hof;
			if (typeString == GroupHof.typeString)
				return GroupHof;
			if (typeString == Happening.typeString)
				return Happening;
			if (typeString == GroupHappening.typeString)
				return GroupHappening;
			throw new InvalidOperationException("typeString = " + typeString);
		}

		/// <summary>
		/// GetHofReward(2) returns hofUsersCoinsSecond, and GetHofReward(7) and GetHofReward(50)
		/// both return hofUsersCoinsTopTen. No range check is made.
		/// </summary>
		public static int GetHofReward(int position)
		{
			if (position == 1)
				return Models.con.game.hofUsersCoinsFirst;
			if (position == 2)
				return Models.con.game.hofUsersCoinsSecond;
			if (position == 3)
				return Models.con.game.hofUsersCoinsThird;
			return Models.con.game.hofUsersCoinsTopTen;
		}

		public static int GetGroupHofReward(int position)
		{
			if (position == 1)
				return Models.con.game.hofGroupsCoinsFirst;
			if (position == 2)
				return Models.con.game.hofGroupsCoinsSecond;
			if (position == 3)
				return Models.con.game.hofGroupsCoinsThird;
			return Models.con.game.hofGroupsCoinsTopTen;
		}

		public static int GetHappeningReward(int position)
		{
			if (position == 1)
				return Models.con.game.happeningCoinsFirst;
			if (position == 2)
				return Models.con.game.happeningCoinsSecond;
			if (position == 3)
				return Models.con.game.happeningCoinsThird;
			return Models.con.game.happeningCoinsTopTen;
		}

		public static int GetGroupHappeningReward(int position)
		{
			if (position == 1)
				return Models.con.game.groupHappeningCoinsFirst;
			if (position == 2)
				return Models.con.game.groupHappeningCoinsSecond;
			if (position == 3)
				return Models.con.game.groupHappeningCoinsThird;
			return Models.con.game.groupHappeningCoinsTopTen;
		}
        /// <summary>
        /// positionIconsNamed needs at least four sprites: indexes 0 to 2 for the podium and 3 for
        /// all other positions.
        /// </summary>
        public static Sprite GetPositionSprite(int position)
        {
            if (position == 1)
                return global::scene.ResourceHolder.positionIconsNamed[0];
            if (position == 2)
                return global::scene.ResourceHolder.positionIconsNamed[1];
            if (position == 3)
                return global::scene.ResourceHolder.positionIconsNamed[2];
            return global::scene.ResourceHolder.positionIconsNamed[3];
        }

    }
}
