/*
 * Shows the challenges scroller when the in-animation starts and hides it on the way out. After a
 * claim the scroller calls ShowChallenges again, which hides and reshows it.
 */
namespace zaltanix.idlecats
{
	public class ChallengesPopup : IdleCatsBasicPopup
	{
		public ChallengesScroller challengesScroller;

		public void OnInAnimationStart()
		{
			ShowChallenges();
		}

		public void OnOutAnimationStart()
		{
			challengesScroller.Hide();
		}

		private void ShowChallenges()
		{
			challengesScroller.Hide();
			challengesScroller.SetClaimCallback(ShowChallenges);
			challengesScroller.Show();
		}
	}
}
