/*
 * Stores a mute flag per category in PlayerPrefs under "mute_" plus the enum name, such as
 * "mute_MUSIC"; an unset flag reads as not muted.
 */
using UnityEngine;

namespace Zaltanix.Core.Game.Audio
{
    public class AudioSystem
    {
        public enum ECategory
        {
            MUSIC,
            EFFECT
        }

        public bool IsMute(ECategory category)
        {
            return PlayerPrefs.GetInt("mute_" + category, 0) == 1;
        }

        public void SetMute(ECategory category, bool mute)
        {
            PlayerPrefs.SetInt("mute_" + category, mute ? 1 : 0);
        }
    }
}
