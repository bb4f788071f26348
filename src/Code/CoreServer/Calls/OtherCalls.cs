/*
 * Assorted request payloads: claiming a quest with its gacha reward, claiming an inbox message,
 * evolving a character, buying a sale, and a drone kill that carries prizeGems. The quest reward
 * reuses GachaPrizesModel for its gacha list.
 */
using System.Collections.Generic;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.coreserver.calls.quests
{
    public class QuestGachaRewardModel
    {
        public List<GachaPrizesModel> gacha;
    }

    public class CallQuestsClaim : WebCall<CallQuestsClaim>
    {
        public string group;
        public string quest;
        public QuestGachaRewardModel questGachaReward;
    }
}

namespace zaltanix.coreserver.calls.inbox
{
    public class CallInBoxClaim : WebCall<CallInBoxClaim>
    {
        public string message;

        /// <summary>
        /// Written as Zenject.Factory because this file does not import Zenject.
        /// </summary>
        public class Factory : Zenject.Factory<CallInBoxClaim> { }
    }
}

namespace zaltanix.coreserver.calls.character
{
    public class CallCharacterEvolve : WebCall<CallCharacterEvolve>
    {
        public string characterId;
    }
}

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
    public class CallPurchaseSale : WebCall<CallPurchaseSale>
    {
        public string sale;
    }
}

namespace zaltanix.idlecats
{
    public class CallDroneKill : WebCall<CallDroneKill>
    {
        public int prizeGems;
    }
}
