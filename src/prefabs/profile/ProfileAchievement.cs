/*
 * One achievement badge that remembers its id and stage, so a click can show the title and
 * description for that stage in a dialog with a close button. SetData also sets the badge's
 * opacity, which callers use to dim placeholder badges.
 */
using Constants = drataVio.models.Constants;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileAchievement : MonoBehaviour {

		public Image image;

		public CanvasGroup canvasGroup;

		private int _acvID;

		private int _stage;

		public void SetData(int acvID, int stage, float canvasGroupAlpha) {
			this._acvID = acvID;
			this._stage = stage;
			this.image.sprite = ResourceHolder.achievementsNamed[acvID];
			this.canvasGroup.alpha = canvasGroupAlpha;
		}

		public void OnClick() {
			Constants.Achievement achievement = Models.con.achievements[this._acvID];
			Dialog.Show(achievement.GetTitle(this._stage), achievement.GetDescription(this._stage), Models.i18n.Get("close"), null, null, null, null);
		}
	}
}
