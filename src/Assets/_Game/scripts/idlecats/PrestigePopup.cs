/*
 * Popup for prestige, with no behaviour beyond its base.
 */
namespace zaltanix.idlecats
{
    public class PrestigePopup : IdleCatsBasicPopup
    {
    }
}
