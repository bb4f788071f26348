/*
 * Popup for quests, with no behaviour beyond its base.
 */
namespace zaltanix.idlecats
{
    public class QuestPopup : IdleCatsBasicPopup
    {
    }
}
