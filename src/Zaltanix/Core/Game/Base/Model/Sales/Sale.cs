namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISale
    {
        string Id { get; }
        SaleDynamicModel Data { get; }
    }

    /// <summary>A sale offered to the player, until its end time.</summary>
    public class Sale : ISale
    {
        public string Id { get { return Data.id; } }
        public SaleDynamicModel Data { get; private set; }

        public void Init(SaleDynamicModel data)
        {
            Data = data;
        }
    }
}
