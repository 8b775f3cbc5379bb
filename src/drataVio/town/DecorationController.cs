using System.Linq;
using drataVio.models.profiles;
using UnityEngine;

namespace drataVio.town
{
	/// <summary>
	/// A town decoration, shown when the profile has it active.
	/// </summary>
	public class DecorationController : MonoBehaviour
	{
		public int id;

		public void MaybeShow(IUserProfileable profile)
		{
			gameObject.SetActive(profile.townDecorations.Contains(id));
		}
	}
}
