namespace zaltanix.idlecats
{
	/// <summary>The challenges menu: lists the CHALLENGES group; after a claim it lists the group again.</summary>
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
