/*
 * Non-generic access to the static definitions, used where the game's model types are unknown,
 * such as the Kernel's injected field: id lookups as base types, the local user's id, and the
 * calls that record section crcs, load received sections and empty everything.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using zaltanix.resources;

namespace zaltanix.corebase
{
    public interface IGameStaticModel
    {
        string LocalUserId { get; }
        Dictionary<string, string> Crcs { get; }
        IEnumerable<string> InApps { get; }
        IEnumerable<string> InGames { get; }
        IEnumerable<string> Resources { get; }
        IEnumerable<string> Buildings { get; }

        InAppStaticModel GetInApp(string id);
        InGameStaticModel GetInGame(string id);
        ResourceStaticModel GetResource(string id);
        zaltanix.core.model.character.CharacterStaticModel GetCharacter(string id);
        ItemStaticModel GetItem(string id);
        InventoryStaticModel GetInventory(string id);
        void SetCrc(string section, string crc);
        void SetSections(JObject sections);
        void Clear();
    }
}
