/*
 * Dynamic incremental sale model type that declares no members.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleDynamicModel { }
}
