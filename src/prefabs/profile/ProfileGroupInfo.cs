/*
 * Shows a user's group panel. With no group, the icon and status are hidden and the name reads as
 * no group; otherwise the icon, group text and a localized rank label keyed by the user's group
 * rank are filled in.
 */
using System.Text;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileGroupInfo : MonoBehaviour {

		public Logo groupIcon;

		public Text groupName;

		public Text groupStatus;

		public void RefreshGroup(IUserProfileable user) {
			this.groupIcon.SetActive(user.group != null);
			this.groupStatus.SetActive(user.group != null);
			if (user.group == null) {
				this.groupName.text = Models.i18n.Get("profile.noGroup");
				return;
			}
			this.groupIcon.SetData(user.group, true);
			this.groupName.text = UserHelpers.GroupText(user);
			this.groupStatus.text = Models.i18n.Get(new StringBuilder().Append("group.rank.").Append(user.groupRank).ToString());
		}
	}
}
