namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>A message of the player's inbox: its loot is granted when claimed, until it expires.</summary>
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
