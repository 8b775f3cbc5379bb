/*
 * Fills the profile header from a user: the avatar image, the name, the rank icon from Models.con,
 * and a rank label localized under the key "rank_" plus the rank.
 */
using System.Text;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileUserInfo : MonoBehaviour {

		public ProfileImage image;

		public Text usernameText;

		public Image rankIcon;

		public Text rankname;

		public void Refresh(IUserProfileable user) {
			this.image.SetData(user);
			this.usernameText.text = user.name;
			this.rankIcon.sprite = Models.con.GetRankSprite(user.rank);
			this.rankname.text = Models.i18n.Get(new StringBuilder().Append("rank_").Append(user.rank).ToString());
		}
	}
}
