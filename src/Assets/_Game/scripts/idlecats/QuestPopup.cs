namespace zaltanix.idlecats
{
    /// <summary>The local quest in progress and its reward.</summary>
    public class QuestPopup : IdleCatsBasicPopup
    {
    }
}
