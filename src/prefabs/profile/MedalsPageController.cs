/*
 * Lists all medals and marks the ones the user has unlocked, refreshing on each user change while
 * the page is enabled.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using UnityEngine;

namespace prefabs.profile
{
	public class MedalsPageController : FullscreenWindow {

		public GameObject medalsContainer;

		public Medal medalPrefab;

		private List<Medal> _medals;

		/// <summary>
		/// Built on first access: 25 medals with ids 0 through 24 are added to the container once
		/// and then reused.
		/// </summary>
		private List<Medal> medals {
			get {
				if (this._medals == null) {
					this._medals = new List<Medal>();
					for (int i = 0; i <= 24; i++) {
						Medal medal = this.medalsContainer.AddInstance(this.medalPrefab);
						medal.SetData(i);
						this._medals.Add(medal);
					}
				}
				return this._medals;
			}
		}

		private void OnEnable() {
			ChangeEventSource<User>.Changed += this.Refresh;
		}

		private void OnDisable() {
			ChangeEventSource<User>.Changed -= this.Refresh;
		}

		private void Refresh() {
			foreach (Medal medal in this.medals) {
				// A medal is unlocked when its id is below the user's iteration, so iteration 3
				// unlocks ids 0, 1 and 2.
				medal.Unlocked(medal.medalID < Models.user.iteration);
			}
		}
	}
}
