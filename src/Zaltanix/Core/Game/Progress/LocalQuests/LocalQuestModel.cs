namespace Zaltanix.Core.Game.Progress.LocalQuests
{
    /// <summary>The player's progress in a quest or challenge that the game counts on the device.</summary>
    public class LocalQuestModel
    {
        public enum eType
        {
            BIRD_CATCH_1,
            TOMATO_EVOLUTION,
            BANANA_EVOLUTION,
            COCONUT_EVOLUTION,
            WATERMELON_EVOLUTION,
            TRANSPORT_CAPACITY
        }

        public string questId;
        public eType type;
        public int tier;
        public double progressValue;
    }
}
