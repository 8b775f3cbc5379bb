/*
 * Shows a profile's medal count and icons for up to three of the latest medals, taken from a pool.
 */
using System.Text;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileMedalInfo : MonoBehaviour {

		public Text medalTitle;

		public GameObject medalContainer;

		public ProfileMedal medalPrefab;

		public void Refresh(IUserProfileable user) {
			// The latest medal is one below the iteration, capped at 24. Iteration 10 gives 9 and
			// adds medals 9, 8 and 7, while iteration 0 gives -1 and adds none.
			int latestMedalID = user.iteration - 1;
			if (latestMedalID > 24) {
				latestMedalID = 24;
			}
			this.medalTitle.text = new StringBuilder().Append(Models.i18n.Get("profileNewMedals")).Append(" (").Append(latestMedalID).Append(" / ").Append(24).Append(")").ToString();
			using (GOPoolAdder<ProfileMedal> goPoolAdder = Pool.Adder(this.medalPrefab)) {
				for (int i = latestMedalID; i >= 0; i--) {
					goPoolAdder.AddTo(this.medalContainer).SetData(i);
					// Break after the third medal, at latestMedalID - 2.
					if (i <= latestMedalID - 2) {
						break;
					}
				}
			}
		}
	}
}
