/*
 * Fills the profile's achievement row with the user's latest achievements at full opacity.
 * Placeholder badges from a fixed default list then fill the row until three slots are used.
 */
using Constants = drataVio.models.Constants;
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileAchievementInfo : MonoBehaviour {

		public Text acvTitle;

		public ProfileAchievement[] latestAchievements;

		private static readonly int[] _defaultAcv = new int[]
		{
			50,
			31,
			185
		};

		public void Refresh(IUserProfileable user) {
			this.acvTitle.text = Models.i18n.Get("profileNewAchievements");
			// Only the user's own profile gets a count: achievements at their maximum stage over
			// all achievements whose clazz is "user".
			if (UserHelpers.IsMyUser(user)) {
				this.acvTitle.text = string.Concat(new object[]
				{
					this.acvTitle.text,
					" (",
					Models.user.achievements.Values.Count((User.UserAchievement v) => v.stage == v.GetCon().maxStage),
					"/",
					Models.con.achievements.Values.Count((Constants.Achievement v) => v.clazz == "user"),
					")"
				});
			}
			int shown = 0;
			foreach (Achievement achievement in user.latestAchievements) {
				this.latestAchievements[shown].SetData(achievement.acvID, achievement.stage, 1f);
				shown++;
			}
			// Example: if the only latest achievement has id 31, shown starts at 1. Id 50 is added
			// next, 31 is skipped because it is already shown, and 185 fills the third slot at
			// stage 1 and opacity 0.35.
			for (int i = 0; i < ProfileAchievementInfo._defaultAcv.Length; i++) {
				int defaultAcvID = ProfileAchievementInfo._defaultAcv[i];
				if (shown >= ProfileAchievementInfo._defaultAcv.Length) {
					break;
				}
				if (!user.latestAchievements.Any((Achievement v) => v.acvID == defaultAcvID)) {
					this.latestAchievements[shown].SetData(defaultAcvID, 1, 0.35f);
					shown++;
				}
			}
		}
	}
}
