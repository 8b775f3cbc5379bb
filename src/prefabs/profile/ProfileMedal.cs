/*
 * Small medal icon that only shows the map sprite for a medal id.
 */
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileMedal : MonoBehaviour {

		public Image image;

		public void SetData(int medalID) {
			this.image.sprite = ResourceHolder.mapImagesNamed[medalID];
		}
	}
}
