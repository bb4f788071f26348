/*
 * Dynamic statistics model type that declares no members.
 */
namespace Zaltanix.Core.Game.Base.Model.Statistics
{
    public class StatisticsDynamicModel { }
}
