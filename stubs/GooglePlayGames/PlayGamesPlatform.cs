// Stand-in for Google Play Games for Unity (GooglePlayGames PlayGamesPlatform, BasicApi.UIStatus): the
// player is signed out until Authenticate, which succeeds at once with a local id; the achievements UI
// "closes" at once, calling back. Achievement steps are kept per id. Not Google's code.
using System;
using System.Collections.Generic;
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
    public class PlayGamesLocalUser
    {
        internal PlayGamesLocalUser() { }

        public bool authenticated { get; internal set; }
        public string id { get { return authenticated ? "local-" + SystemInfo.deviceUniqueIdentifier : ""; } }
    }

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

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

        /// <summary>Steps reported for each achievement id.</summary>
        public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        public bool IsAuthenticated() { return localUser.authenticated; }
        public string GetUserId() { return localUser.id; }

        public void Authenticate(Action<bool> callback) { Authenticate((ok, _) => { if (callback != null) callback(ok); }); }
        public void Authenticate(Action<bool, string> callback)
        {
            localUser.authenticated = true;
            Console.WriteLine("[PlayGames] Authenticated as " + localUser.id);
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
            if (ok)
            {
                achievementSteps.TryGetValue(achievementID, out var current);
                achievementSteps[achievementID] = current + steps;
                Console.WriteLine("[PlayGames] IncrementAchievement " + achievementID + " +" + steps + " = " + achievementSteps[achievementID]);
            }
            if (callback != null) callback(ok);
        }
    }
}
