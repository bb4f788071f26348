/*
 * A task that, when started, sets the analytics user ID to the local user ID. On the user's first
 * session of the day, it also sends a SESSION design event to AppsFlyer that carries every game
 * resource with the user's current amount. Zenject fills the dependencies through field injection
 * before the task starts. Complete is called on both paths, so the task always finishes.
 */
using Zaltanix.Analytics.Settings;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using zaltanix.corebase.user;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.idlecats.Analytics
{
    public class TaskTrackAppLaunch : Task
    {
        [Inject]
        private IAnalyticsProvider _analyticsController;

        [Inject]
        private IGameStaticModel _gameStaticModel;
        
        [Inject]
        private UserController _userController;

        [Inject]
        private AppsFlyerAnalyticsProvider _appsflyerAnalytics;
        
        protected override void DoStart()
        {
            _analyticsController.SetUserId(_gameStaticModel.LocalUserId);

            if(_userController.View.Model.isfirstSessionOfDay)
            {
                var eventParams = new System.Collections.Generic.Dictionary<string, string>();
                foreach(var r in _gameStaticModel.Resources)
                {
                    int amount = _userController.GetResourceAmount(r);
                    // Add throws if Resources lists the same name twice. Each amount is sent as
                    // text, so 250 becomes "250".
                    eventParams.Add(r, amount.ToString());
                }

                // Only the parameter dictionary carries data here; the remaining DesignEvent
                // arguments are null and 0f.
                _appsflyerAnalytics.SendEvent(new DesignEvent("SESSION", eventParams, null, 0f));

            }
            Complete();
        }
    }
}
