using GooglePlayGames;

namespace zaltanix.idlecats
{
    /// <summary>Sends achievement progress to Google Play Games: an achievement of N tiers is ID_1..ID_N, each counting the same steps.</summary>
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
