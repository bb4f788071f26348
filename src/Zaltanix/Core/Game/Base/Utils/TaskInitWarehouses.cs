using zaltanix.corebase;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Core.Game.Base.Utils
{
    /// <summary>Fills the warehouses from the player's models once they are loaded.</summary>
    public static class TaskInitWarehouses
    {
        public static void InitCharacterWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel, IWarehouse<Character> characterWarehouse,
                                                  ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> characterFactory)
        {
            foreach (string id in gameDynamicModel.Characters)
            {
                CharacterDynamicModel data = gameDynamicModel.GetCharacter(id);
                characterWarehouse.Register(id, characterFactory.Create(gameStaticModel.GetCharacter(data.templateId), data));
            }
            characterWarehouse.ResolvePending();
        }
    }
}
