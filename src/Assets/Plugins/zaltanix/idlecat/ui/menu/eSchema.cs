/*
 * An enum without members; any value of it is only a cast integer.
 */
namespace zaltanix.RankedChallengeTournaments.DBLoader
{
    public enum eSchema
    {
    }
}
