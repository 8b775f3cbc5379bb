using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.settings
{
	/// <summary>
	/// Control for a stepped setting on the same object: shows the level, steps it up and down
	/// and mutes it, all through the model.
	/// </summary>
	public class RangeSetting : MonoBehaviour
	{
		public interface Model
		{
			int value { get; set; }
			event Action Changed;
			void StepUp();
			void StepDown();
			bool CanStepUp();
			bool CanStepDown();
			void Toggle();
			void Init();
		}

		public Text valueText;
		public Button upButton;
		public Button downButton;
		public Image mutedIcon;

		private Model _model;

		private void OnEnable()
		{
			_model = GetComponent<Model>();
			_model.Changed += Refresh;
			_model.Init();
			Refresh();
		}

		private void OnDisable()
		{
			_model.Changed -= Refresh;
		}

		private void Refresh()
		{
			valueText.text = _model.ToString();
			upButton.interactable = _model.CanStepUp();
			downButton.interactable = _model.value < 0 || _model.CanStepDown();
			mutedIcon.SetActive(_model.value <= 0);
		}

		public void OnUpClick()
		{
			scene.audio.Sound.BUTTON.Play();
			_model.StepUp();
		}

		public void OnDownClick()
		{
			scene.audio.Sound.BUTTON.Play();
			_model.StepDown();
		}

		public void OnMuteClick()
		{
			scene.audio.Sound.BUTTON.Play();
			_model.Toggle();
		}
	}
}
