/*
 * Claims a quest through CallQuestsClaim, sending the group and quest ids. Only on success is the
 * quest marked completed locally, before onClaimed runs; onClaimed is called directly, so it must
 * not be null.
 */
using System;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
    public class QuestsSystem
    {
        [Inject] private CallFactory _callFactory;

        public void Claim(QuestGroup group, Quest quest, Action<CallQuestsClaim> onClaimed, Action<CallQuestsClaim> onError)
        {
            _callFactory.Send<CallQuestsClaim>(call => { call.group = group.Id; call.quest = quest.Id; }, claimed =>
            {
                quest.IsCompleted = true;
                onClaimed(claimed);
            }, onError);
        }
    }
}
