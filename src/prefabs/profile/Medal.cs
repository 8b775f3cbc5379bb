/*
 * One medal tile: SetData stores the id and loads the localized region title and map sprite for
 * that id, and Unlocked dims the tile to 25% opacity when it is locked.
 */
using System.Text;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class Medal : MonoBehaviour {

		public Image image;

		public Text title;

		public int medalID {
			get;
			private set;
		}

		public void SetData(int medalID) {
			this.medalID = medalID;
			this.title.text = Models.i18n.Get(new StringBuilder().Append("map.region.").Append(medalID).ToString());
			this.image.sprite = ResourceHolder.mapImagesNamed[medalID];
		}

		public void Unlocked(bool unlocked) {
			base.GetComponent<CanvasGroup>().alpha = (unlocked ? 1f : 0.25f);
		}
	}
}
