/*
 * The local user's data: fields filled from server JSON, plus JsonIgnore runtime state that
 * serialization neither reads nor writes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
    public class UserModel
    {
        public string id_user;
        public string nick;
        public bool isfirstSessionOfDay;
        public int video_reward_time;

        /// <summary>
        /// Readonly reference, filled entry by entry by UserController when a resource is first
        /// named.
        /// </summary>
        [JsonIgnore] public readonly Dictionary<string, ReactiveProperty<int>> resources = new Dictionary<string, ReactiveProperty<int>>();
        [JsonIgnore] public bool isTutorialRunning;
        [JsonIgnore] public bool wasMainTutorialShownThisSession;
        [JsonIgnore] public bool isOffline;

        [JsonIgnore] public string Id { get { return id_user; } }
    }
}
