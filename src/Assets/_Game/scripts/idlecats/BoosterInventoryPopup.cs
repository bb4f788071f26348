namespace zaltanix.idlecats
{
    /// <summary>The boosters the player owns, to use.</summary>
    public class BoosterInventoryPopup : IdleCatsBasicPopup
    {
    }
}
