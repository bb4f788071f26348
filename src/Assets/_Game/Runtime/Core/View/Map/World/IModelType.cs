/*
 * Contract for model types identified by an integer id.
 */
namespace zaltanix.idlecats
{
    public interface IModelType
    {
        int id { get; }
    }
}
