/*
 * Popup for premium research, with no behaviour beyond its base.
 */
namespace zaltanix.idlecats
{
    public class PremiumResearchPopup : IdleCatsBasicPopup
    {
    }
}
