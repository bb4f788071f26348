/*
 * Popup for the booster inventory, with no behaviour beyond its base.
 */
namespace zaltanix.idlecats
{
    public class BoosterInventoryPopup : IdleCatsBasicPopup
    {
    }
}
