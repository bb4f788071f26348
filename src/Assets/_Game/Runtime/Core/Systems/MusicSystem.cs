using Zaltanix.Core.Game.Audio;
using Zenject;

namespace zaltanix.idlecats
{
    public class MusicSystem
    {
        [Inject] private AudioSystem _audioSystem;

        public void PlayUISound(string soundId, string overrideSound = "")
        {
            _audioSystem.Play(AudioSystem.ECategory.EFFECT, string.IsNullOrEmpty(overrideSound) ? soundId : overrideSound);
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
