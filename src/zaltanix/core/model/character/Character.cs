/*
 * Characters are built from a static template and a dynamic data model. The factory resolves a
 * Character from the injected Zenject container and then calls Init to attach both models, so a
 * character is complete only after Init.
 */
using Zenject;

namespace zaltanix.core.model.character
{
    public interface ICharacterFactory<TCharacter, TStaticModel, TDynamicModel>
    {
        TCharacter Create(TStaticModel staticModel, TDynamicModel dynamicModel);
    }

    public class Character
    {
        public CharacterStaticModel Template { get; private set; }
        public CharacterDynamicModel Data { get; private set; }

        public void Init(CharacterStaticModel template, CharacterDynamicModel data)
        {
            Template = template;
            Data = data;
        }
    }

    public class CharacterFactory : ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>
    {
        [Inject] private DiContainer _container;

        public Character Create(CharacterStaticModel staticModel, CharacterDynamicModel dynamicModel)
        {
            // Resolve needs a binding for Character, and that binding decides whether each call
            // gets a new object: with an AsSingle binding every created character would be the
            // same object, re-initialised.
            Character character = _container.Resolve<Character>();
            character.Init(staticModel, dynamicModel);
            return character;
        }
    }
}
