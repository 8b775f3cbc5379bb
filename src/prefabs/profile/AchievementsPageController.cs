/*
 * Keeps one achievement view for each user-class achievement and redraws them all whenever the
 * user model changes. It listens for changes only while the page is enabled.
 */
using Constants = drataVio.models.Constants;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;

namespace prefabs.profile
{
	/// <summary>
	/// All user achievements at the user's stage; ones not reached yet show stage 1 dimmed.
	/// </summary>
	public class AchievementsPageController : FullscreenWindow {

		public GameObject achievementsContainer;

		public ProfileAchievement achievementPrefab;

		private Dictionary<int, ProfileAchievement> _achievements;

		private void OnEnable() {
			ChangeEventSource<User>.Changed += this.Refresh;
		}

		private void OnDisable() {
			ChangeEventSource<User>.Changed -= this.Refresh;
		}

		private void Refresh() {
			if (this._achievements == null) {
				// Built once, on the first refresh: user achievements are taken in key order, so
				// their instances are added to the container in that order.
				this._achievements = Models.con.achievements
					.Where((KeyValuePair<int, Constants.Achievement> e) => e.Value.clazz == "user")
					.OrderBy((KeyValuePair<int, Constants.Achievement> e) => e.Key)
					.ToDictionary((KeyValuePair<int, Constants.Achievement> e) => e.Key, (KeyValuePair<int, Constants.Achievement> e) => this.achievementsContainer.AddInstance(this.achievementPrefab));
			}
			foreach (KeyValuePair<int, ProfileAchievement> e in this._achievements) {
				User.UserAchievement achievement;
				// For example, achievement 5 held at stage 3 draws as stage 3 with 1f, while one
				// that is absent or at stage 0 draws as stage 1 with 0.35f, the dimmed look.
				if (Models.user.achievements.TryGetValue(e.Key, out achievement) && achievement.stage > 0) {
					e.Value.SetData(e.Key, achievement.stage, 1f);
				} else {
					e.Value.SetData(e.Key, 1, 0.35f);
				}
			}
		}
	}
}
