/*
 * Holds a statistics dynamic model passed in at construction and exposes no members.
 */
using Zaltanix.Core.Game.Base.Model.Statistics;

namespace Zaltanix.Frameworks.Statistics
{
    public class Statistic
    {
        private readonly StatisticsDynamicModel _model;

        public Statistic(StatisticsDynamicModel model)
        {
            _model = model;
        }
    }
}
