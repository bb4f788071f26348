// Stand-in for Google Play Games for Unity (GooglePlayGames PlayGamesPlatform, BasicApi.UIStatus): the
// player is signed out until Authenticate, which succeeds at once with a local id; the achievements UI
// "closes" at once, calling back. Not Google's code.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid = 1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5,
        UserClosedUI = -6,
        UiBusy = -12
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        static PlayGamesPlatform() { Host.resetting += () => _instance = null; }

        private PlayGamesPlatform() { }

        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[PlayGames] Activate");
            return Instance;
        }

        private bool _authenticated;

        public bool IsAuthenticated() { return _authenticated; }
        public string GetUserId() { return _authenticated ? "local-" + SystemInfo.deviceUniqueIdentifier : ""; }

        /// <summary>
        /// Here sign-in always succeeds and the callback runs before Authenticate returns, whereas
        /// the real sign-in can fail or be cancelled and reports its result later.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            _authenticated = true;
            Console.WriteLine("[PlayGames] Authenticated as " + GetUserId());
            if (callback != null) callback(true, "");
        }

        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            var status = IsAuthenticated() ? UIStatus.Valid : UIStatus.NotAuthorized;
            Console.WriteLine("[PlayGames] Achievements UI: " + status);
            if (callback != null) callback(status);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool ok = IsAuthenticated();
            if (ok) Console.WriteLine("[PlayGames] IncrementAchievement " + achievementID + " +" + steps);
            if (callback != null) callback(ok);
        }
    }
}
