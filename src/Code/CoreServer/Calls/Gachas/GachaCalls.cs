/*
 * Gacha spin request and its result. CallSpinLaunch carries the spin name and a prizes list of
 * typed entries, each with a json string and an amount. Once the call succeeds, OnSucceeded
 * publishes that list on the message bus as EventGachaCallSuccessful.
 */
using System.Collections.Generic;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.coreserver.calls.gachas
{
    public enum GachaType { RESOURCE, BOOSTER, RESEARCH }

    public class GachaPrizesModel
    {
        public GachaType Type;
        public string json;
        public int amount;
    }

    public class EventGachaCallSuccessful : IMessageBusEvent
    {
        public List<GachaPrizesModel> prizes;
    }

    public class CallSpinLaunch : WebCall<CallSpinLaunch>
    {
        public string spin;
        public List<GachaPrizesModel> prizes;

        [Inject] private IMessageBus _messageBus;

        protected override void OnSucceeded() { _messageBus.Notify(new EventGachaCallSuccessful { prizes = prizes }); }
    }
}
