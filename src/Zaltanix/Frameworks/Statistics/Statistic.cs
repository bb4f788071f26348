using Zaltanix.Core.Game.Base.Model.Statistics;

namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>A statistic of the player over its dynamic model.</summary>
    public class Statistic
    {
        private readonly StatisticsDynamicModel _model;

        public Statistic(StatisticsDynamicModel model)
        {
            _model = model;
        }
    }
}
