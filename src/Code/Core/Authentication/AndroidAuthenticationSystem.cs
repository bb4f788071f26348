/*
 * Implements authentication over Google Play Games. The constructor activates the platform.
 * Authenticate passes either the player id or the error text to the matching callback and skips
 * null callbacks. GetUserId returns null until the player is signed in.
 */
using System;
using GooglePlayGames;

namespace Zaltanix.Core.Game.Authentication
{
	public class AndroidAuthenticationSystem : IAuthenticationSystem
	{
		public string SocialNetworkName { get { return "googleplay"; } }

		public AndroidAuthenticationSystem()
		{
			PlayGamesPlatform.Activate();
		}

		public void Authenticate(Action<string> onSuccess, Action<string> onError)
		{
			PlayGamesPlatform.Instance.Authenticate((success, error) =>
			{
				if (success)
				{
					if (onSuccess != null) onSuccess(GetUserId());
				}
				else if (onError != null)
				{
					onError(error);
				}
			});
		}

		public bool IsAuthenticated()
		{
			return PlayGamesPlatform.Instance.IsAuthenticated();
		}

		public string GetUserId()
		{
			return IsAuthenticated() ? PlayGamesPlatform.Instance.GetUserId() : null;
		}
	}
}
