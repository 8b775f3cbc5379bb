using drataVio.models.types;
using UnityEngine;

namespace prefabs.settings
{
	/// <summary>
	/// Music level 0..10 (negative when muted), stored locally and applied to the music source.
	/// </summary>
	public class MusicSetting : AAudioSetting
	{
		public AudioSource music;

		public override void Init()
		{
			_setting = Settings.MUSIC;
			value = PlayerPrefs.GetInt(_setting.dataStoreName, 10);
			SetVolume();
		}

		protected override void SetVolume()
		{
			music.volume = value > VOLUME_OFF ? value / 10f : 0f;
		}
	}
}
