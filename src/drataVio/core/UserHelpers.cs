/*
 * Display helpers for user profiles: rank icon and text come from loaded constants and
 * translations, group name from the user, and identity by userID.
 */
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;

namespace drataVio.core
{
    public static class UserHelpers
    {
        public static Sprite RankIcon(IUserProfile profile)
        {
            return Models.con.GetRankSprite(profile.rank);
        }

        /// <summary>
        /// The text "rank_N" of the profile's rank.
        /// </summary>
        public static string RankText(IUserProfile profile)
        {
            return Models.i18n.Get("rank_" + profile.rank);
        }

        public static string GroupText(IUserProfileable user)
        {
            return user.group.name;
        }

        public static bool IsMyUser(IUserProfileable user)
        {
            // Compares IDs only, so another object for Models.user's ID still matches.
            return user.userID == Models.user.userID;
        }
    }
}
