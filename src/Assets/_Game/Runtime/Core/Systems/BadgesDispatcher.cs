/*
 * Advances a tiered Google Play Games achievement by the same steps on every tier: tiers 3 means
 * the ids ending _1, _2 and _3, and tiers 0 changes nothing.
 */
using GooglePlayGames;

namespace zaltanix.idlecats
{
    public class BadgesDispatcher
    {
        public void IncrementAchievement(string achievementId, int steps, int tiers)
        {
            for (int tier = 1; tier <= tiers; tier++)
            {
                PlayGamesPlatform.Instance.IncrementAchievement(achievementId + "_" + tier, steps, null);
            }
        }
    }
}
