using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.Audio
{
    /// <summary>Plays clips by category; a muted category stays muted across starts.</summary>
    public class AudioSystem
    {
        public enum ECategory
        {
            MUSIC,
            EFFECT
        }

        public readonly Dictionary<ECategory, AudioClip> lastClips = new Dictionary<ECategory, AudioClip>();

        public bool IsMute(ECategory category)
        {
            return PlayerPrefs.GetInt("mute_" + category, 0) == 1;
        }

        public void SetMute(ECategory category, bool mute)
        {
            PlayerPrefs.SetInt("mute_" + category, mute ? 1 : 0);
        }

        public bool Play(ECategory category, string clipName)
        {
            if (IsMute(category))
            {
                return false;
            }
            lastClips[category] = Resources.Load<AudioClip>("Audio/" + clipName);
            return true;
        }
    }
}
