using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>The scene's controller of pooled views, set on DIControllerInstaller in the scene and bound by it.</summary>
    public class PooledByTypeController : MonoBehaviour
    {
    }
}
