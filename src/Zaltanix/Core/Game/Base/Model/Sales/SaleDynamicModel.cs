/*
 * Stored sale record: an id, the in_app string, and start and end times.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleDynamicModel
    {
        public string id;
        public string in_app;
        public int start_time;
        public int end_time;
    }
}
