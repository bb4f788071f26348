/*
 * Static data for a resource: whether it is premium, and its units_per_gem.
 */
namespace zaltanix.resources
{
    public class ResourceStaticModel
    {
        public bool premium;
        public int units_per_gem;
    }
}
