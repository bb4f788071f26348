/*
 * Runtime wrappers around quest data. Quest copies the stored completed flag once at Init into
 * IsCompleted, which later code can change without touching the data. QuestGroup builds Quest
 * objects lazily, through the factory given to Init, only when Quests is read.
 */
using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class Quest
    {
        public string Id { get; private set; }
        public QuestStaticModel Template { get; private set; }
        public QuestDynamicModel Data { get; private set; }
        public bool IsCompleted { get; set; }

        public void Init(string id, QuestStaticModel template, QuestDynamicModel data)
        {
            Id = id;
            Template = template;
            Data = data;
            IsCompleted = data.completed;
        }
    }

    public class QuestGroup
    {
        private readonly Dictionary<string, Quest> _quests = new Dictionary<string, Quest>();
        private Func<string, Quest> _createQuest;

        public string Id { get; private set; }
        public QuestGroupStaticModel Template { get; private set; }
        public QuestGroupDynamicModel Data { get; private set; }

        public Dictionary<string, Quest> Quests
        {
            get
            {
                // Each read adds quests for ids newly listed in Data.quests. Entries for ids later
                // dropped from that list stay, and a duplicated id makes only one quest.
                foreach (string id in Data.quests)
                {
                    if (!_quests.ContainsKey(id))
                        _quests[id] = _createQuest(id);
                }
                return _quests;
            }
        }

        public void Init(string id, QuestGroupStaticModel template, QuestGroupDynamicModel data, Func<string, Quest> createQuest)
        {
            Id = id;
            Template = template;
            Data = data;
            _createQuest = createQuest;
        }
    }
}
