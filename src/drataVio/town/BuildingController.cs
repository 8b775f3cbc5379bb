using drataVio.models;
using UnityEngine;

namespace drataVio.town
{
	/// <summary>
	/// A building of the town; its tag is the building type. Shows the building once built, the
	/// for-sale icon while it is not, and a marker while selected.
	/// </summary>
	public class BuildingController : MonoBehaviour
	{
		public GameObject model;
		public GameObject forSaleIcon;
		public GameObject selection;

		private bool _locked;

		private void Awake()
		{
			Unselect();
		}

		public void SetData(Town.Building building)
		{
			model.SetActive(building.level > 0);
			forSaleIcon.SetActive(building.level == 0);
		}

		/// <summary>
		/// A visited town only tells which buildings stand, so they show without a for-sale icon.
		/// </summary>
		public void SetSimple(bool built)
		{
			model.SetActive(built);
			forSaleIcon.SetActive(false);
		}

		public void Select()
		{
			selection.SetActive(!_locked);
		}

		public void Unselect()
		{
			selection.SetActive(false);
		}

		public void Lock()
		{
			_locked = true;
			Unselect();
		}

		public void Unlock()
		{
			_locked = false;
		}
	}
}
