using drataVio.models.types;
using scene.audio;
using UnityEngine;

namespace prefabs.settings
{
	/// <summary>
	/// Sound effects level 0..10 (negative when muted), stored locally and applied to the sound source.
	/// </summary>
	public class SoundSetting : AAudioSetting
	{
		public override void Init()
		{
			_setting = Settings.SOUND;
			value = PlayerPrefs.GetInt(_setting.dataStoreName, 10);
			SetVolume();
		}

		protected override void SetVolume()
		{
			Sound.source.volume = value > VOLUME_OFF ? value / 10f : 0f;
		}
	}
}
