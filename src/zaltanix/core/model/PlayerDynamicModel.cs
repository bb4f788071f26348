/*
 * An empty class with no state and no members.
 */
namespace zaltanix.core.model
{
    public class PlayerDynamicModel { }
}
