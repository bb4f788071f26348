namespace zaltanix.idlecats
{
    /// <summary>Offers a video that multiplies the earnings for a while.</summary>
    public class MultiplyEarningsPopup : IdleCatsBasicPopup
    {
    }
}
