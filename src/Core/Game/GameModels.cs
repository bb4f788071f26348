namespace Zaltanix.Game
{
    // The framework's names for the game's models: one class and one object under both names.
    public class GameStaticModel : zaltanix.idlecats.GameStaticModel { }

    public class GameDynamicModel : zaltanix.idlecats.GameDynamicModel { }
}
