/*
 * A sale is only its dynamic data; Id reads Data.id, so a Sale is usable only after Init.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISale
    {
        string Id { get; }
        SaleDynamicModel Data { get; }
    }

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
