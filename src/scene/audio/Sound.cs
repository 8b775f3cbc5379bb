using drataVio.models.types;
using UnityEngine;

namespace scene.audio
{
    /// <summary>
    /// A UI sound, played through App's audio source only while the sound setting is on.
    /// </summary>
    public class Sound
    {
        public static readonly Sound
            BUTTON = new Sound("button"),
            WINDOW_OPEN = new Sound("windowOpen"),
            TRANSFER_WARES = new Sound("transferWares");

        public static AudioSource source;

        private readonly string _name;

        private Sound(string name)
        {
            _name = name;
        }

        public void Play()
        {
            if (!Settings.SOUND.IsEnabled() || !source)
            {
                return;
            }
            source.PlayOneShot(Resources.Load<AudioClip>("sounds/" + _name));
        }
    }
}
