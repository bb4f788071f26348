namespace zaltanix.idlecats
{
    /// <summary>The prestige: restarting the farms for infinity seeds.</summary>
    public class PrestigePopup : IdleCatsBasicPopup
    {
    }
}
