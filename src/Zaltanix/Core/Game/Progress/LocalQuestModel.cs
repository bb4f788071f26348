/*
 * Local quest record: an id, one of six fixed quest kinds, a progress value and a tier.
 */
namespace zaltanix.idlecats
{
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

        public string id;
        public eType type;
        public double progressValue;
        public int tier;
    }
}
