/*
 * Popup for multiplying earnings, with no behaviour beyond its base.
 */
namespace zaltanix.idlecats
{
    public class MultiplyEarningsPopup : IdleCatsBasicPopup
    {
    }
}
