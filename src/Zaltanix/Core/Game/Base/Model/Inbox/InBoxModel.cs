/*
 * Data shape of an inbox message: a sender, an expiration number, a title and a body. The title's
 * text is fetched through Language.Get with "INBOX" as the second argument. The body holds loot
 * entries, each with JSON text and a value.
 */
namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    public class InBoxModel
    {
        public string id;
        public string from;
        public InBoxTextModel title;
        public InBoxBodyModel body;
        public int expiration;
    }

    public class InBoxTextModel
    {
        public string key;

        public string GetText() { return Language.Get(key, "INBOX"); }
    }

    public class InBoxBodyModel
    {
        public InBoxLootModel[] loot;
    }

    public class InBoxLootModel
    {
        public string json;
        public int value;
    }
}
