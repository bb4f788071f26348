namespace zaltanix.RankedChallengeTournaments.DBLoader
{
    /// <summary>The schemas of the challenges' data loader; the challenge widgets name it and use none.</summary>
    public enum eSchema
    {
    }
}
