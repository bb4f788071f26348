/*
 * Serves the local player's inbox. Messages live in a dictionary on the injected dynamic model,
 * and every listing drops those whose expiration is not later than the current server timestamp.
 * Claiming sends a server call, and the message is removed from the local dictionary only when
 * that call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaltanix.coreserver.calls.inbox;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Game;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
    public class CoreInBoxSystem
    {
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _timeController;
        [Inject] private CallInBoxClaim.Factory _callInBoxClaimFactory;

        public int GetMessageCount()
        {
            return Messages().Count();
        }

        /// <summary>
        /// Looks the id up directly, so an expired message is still returned here, and a missing id
        /// gives null.
        /// </summary>
        public InBoxModel GetMessage(string id)
        {
            return _gameDynamicModel.inbox.GetValueOrDefault(id);
        }

        public List<string> GetMessagesIds()
        {
            return Messages().Select(message => message.id).ToList();
        }

        public List<string> GetSortedMessagesIds()
        {
            return Messages().OrderBy(message => message.expiration).Select(message => message.id).ToList();
        }

        public void Claim(string id, Action<CallInBoxClaim> onClaimed, Action<CallInBoxClaim> onError)
        {
            CallInBoxClaim call = _callInBoxClaimFactory.Create();
            call.message = id;
            call.Call(claimed =>
            {
                _gameDynamicModel.inbox.Remove(id);
                onClaimed(claimed);
            }, onError);
        }

        /// <summary>
        /// Reads the server time anew on each call, and the result is lazy, so the filter runs when
        /// the caller enumerates it. The test is strict: a message with expiration 1000 at time
        /// 1000 is already excluded.
        /// </summary>
        private IEnumerable<InBoxModel> Messages()
        {
            int now = _timeController.GetServerTimestamp();
            return _gameDynamicModel.inbox.Values.Where(message => message.expiration > now);
        }
    }
}
