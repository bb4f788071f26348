namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>A quest of the player: its template from the static data.</summary>
    public class Quest
    {
        public QuestStaticModel Template;
    }
}
