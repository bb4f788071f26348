using Zenject;

namespace zaltanix.chests
{
    // The game binds the chest system and its factory; no script of the game opens a chest.
    public class ChestModel { }

    public class ChestFactory : Factory<ChestModel> { }

    public class ChestSystem { }
}
