/*
 * Plays UI sound effects and forwards mute queries and changes to the injected AudioSystem. Clips
 * are loaded from Resources by name on each play. They go through one AudioSource on a GameObject
 * created when the MusicSystem is constructed.
 */
using UnityEngine;
using Zaltanix.Core.Game.Audio;
using Zenject;

namespace zaltanix.idlecats
{
    public class MusicSystem
    {
        [Inject] private AudioSystem _audioSystem;

        private readonly AudioSource _uiSource = new GameObject("MusicSystem").AddComponent<AudioSource>();

        public void PlayUISound(string defaultSound, string sound = null)
        {
            if (!_audioSystem.IsMute(AudioSystem.ECategory.EFFECT))
            {
                // A non-empty sound overrides defaultSound, and PlayOneShot lets clips overlap
                // instead of cutting each other off.
                _uiSource.PlayOneShot(Resources.Load<AudioClip>(string.IsNullOrEmpty(sound) ? defaultSound : sound));
            }
        }

        public void PlayDroneTap(DroneController.eType type)
        {
            PlayUISound("fx_drone_tap_" + type.ToString().ToLower());
        }

        public bool IsMute(AudioSystem.ECategory category)
        {
            return _audioSystem.IsMute(category);
        }

        public void Mute(AudioSystem.ECategory category)
        {
            _audioSystem.SetMute(category, true);
        }

        public void Unmute(AudioSystem.ECategory category)
        {
            _audioSystem.SetMute(category, false);
        }
    }
}
