namespace zaltanix.idlecats
{
    /// <summary>A model that ModelManager keeps by its id.</summary>
    public interface IModelType
    {
        int id { get; }
    }
}
