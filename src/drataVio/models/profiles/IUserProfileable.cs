/*
 * Extends IUserProfile and IProfile with a user's recent achievements, friend status, iteration,
 * town decorations, built buildings and town visits.
 */
using System.Collections.Generic;
using System;
using drataVio.models.types;

namespace drataVio.models.profiles {
    public interface IUserProfileable: IUserProfile, IProfile {
        Achievement[] latestAchievements { get; set; }
        UserProfile.FriendStatus friendStatus { get; set; }
        int iteration { get; set; }
        int[] townDecorations { get; set; }
        string[] builtBuildings { get; set; }
        /// <summary>
        /// Maps each string key to a DateTime, so one key holds only one time.
        /// </summary>
        Dictionary<string, DateTime> townVisits  { get; set; }
    }
}
