namespace zaltanix.idlecats
{
    /// <summary>The premium researches that cards level up.</summary>
    public class PremiumResearchPopup : IdleCatsBasicPopup
    {
    }
}
