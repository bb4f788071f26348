/*
 * Holds the injected static game data, reachable through the Kernel.
 */
using zaltanix.corebase;
using Zenject;

namespace zaltanix.kernel
{
    public class Kernel
    {
        [Inject] public IGameStaticModel gameData;
    }
}
