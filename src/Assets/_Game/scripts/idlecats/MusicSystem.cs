using UnityEngine;

namespace zaltanix.idlecats
{
    /// <summary>The game's sounds, played by clip name.</summary>
    public class MusicSystem
    {
        private readonly AudioSource _uiSource = new GameObject("MusicSystem").AddComponent<AudioSource>();

        /// <summary>Plays the UI sound given, or the default one when none is given.</summary>
        public void PlayUISound(string defaultSound, string sound = null)
        {
            _uiSource.PlayOneShot(Resources.Load<AudioClip>(string.IsNullOrEmpty(sound) ? defaultSound : sound));
        }
    }
}
