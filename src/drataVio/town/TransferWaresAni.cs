/*
 * The scene's instance registers itself statically in Awake so that the static Animate can reach
 * it; each call moves the label to the point, shows the amount and restarts the timer that Update
 * checks to hide the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.town
{
	/// <summary>
	/// Shows the amount of wares collected at the tapped point for a moment.
	/// </summary>
	public class TransferWaresAni : MonoBehaviour
	{
		private static TransferWaresAni _instance;

		public Text label;
		public float duration = 1.5f;

		private float _shownUntil;

		private void Awake()
		{
			_instance = this;
			label.SetActive(false);
		}

		public static void Animate(string resource, int amount, Vector2 screenPos)
		{
			// Needs an instance to have woken first; before that, _instance is null.
			_instance.Show(amount, screenPos);
		}

		private void Show(int amount, Vector2 screenPos)
		{
			label.text = "+" + amount.ToString("N0");
			label.transform.position = screenPos;
			label.SetActive(true);
			_shownUntil = Time.time + duration;
		}

		private void Update()
		{
			if (label.gameObject.activeSelf && Time.time >= _shownUntil)
			{
				label.SetActive(false);
			}
		}
	}
}
