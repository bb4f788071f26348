/*
 * Non-generic view of a player's dynamic state: code that does not know the game's model types can
 * list character, item and inventory ids and look up models by id or template id as their base
 * types.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.buildings;

namespace zaltanix.corebase
{
    public interface IGameDynamicModel
    {
        IEnumerable<string> Characters { get; }
        IEnumerable<string> Items { get; }
        IEnumerable<string> Inventories { get; }

        zaltanix.core.model.character.CharacterDynamicModel GetCharacter(string id);
        ItemDynamicModel GetItem(string id);
        InventoryDynamicModel GetInventory(string id);
        InventoryDynamicModel GetInventoryByTemplateId(string templateId);
        BuildingDynamicModel GetBuilding(string id);
        ProgressDynamicModel GetProgressByTemplateId(string templateId);
    }
}
