/*
 * Builds runtime objects from the loaded models and registers them in their warehouses. Characters
 * come from their dynamic data and static template, sales from their dynamic data, and quest
 * groups get a factory for their quests. Each method registers all of its items before calling
 * ResolvePending, so every item is in the warehouse before any is resolved.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Core.Game.Base.Utils
{
    public static class TaskInitWarehouses
    {
        public static void InitCharacterWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel, IWarehouse<Character> characterWarehouse,
                                                  ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> characterFactory)
        {
            foreach (string id in gameDynamicModel.Characters)
            {
                CharacterDynamicModel data = gameDynamicModel.GetCharacter(id);
                // The dynamic record's templateId chooses the static character passed to the
                // factory.
                characterWarehouse.Register(id, characterFactory.Create(gameStaticModel.GetCharacter(data.templateId), data));
            }
            characterWarehouse.ResolvePending();
        }

        public static void InitSalesWarehouse(GameDynamicModel gameDynamicModel, IWarehouse<ISale> salesWarehouse)
        {
            foreach (string id in gameDynamicModel.Sales)
            {
                var sale = new Sale();
                sale.Init(gameDynamicModel.GetSale(id));
                salesWarehouse.Register(id, sale);
            }
            salesWarehouse.ResolvePending();
        }

        public static void InitQuestGroupsWarehouse(GameDynamicModel gameDynamicModel, GameStaticModel gameStaticModel, QuestsGroupsWarehouse questsGroupsWarehouse)
        {
            foreach (var entry in gameDynamicModel.questGroups)
            {
                var group = new QuestGroup();
                // The factory reads gameDynamicModel.quests when a quest is first needed, not now,
                // so records added before then are used.
                group.Init(entry.Key, gameStaticModel.GetQuestGroup(entry.Key), entry.Value, id =>
                {
                    // A quest id with no stored record gets a fresh one that uses the id as its
                    // template, with completed false.
                    QuestDynamicModel data = gameDynamicModel.quests.GetValueOrDefault(id) ?? new QuestDynamicModel { templateId = id };
                    var quest = new Quest();
                    quest.Init(id, gameStaticModel.GetQuest(data.templateId), data);
                    return quest;
                });
                questsGroupsWarehouse.Register(entry.Key, group);
            }
            questsGroupsWarehouse.ResolvePending();
        }
    }
}
