/*
 * Declares an empty MonoBehaviour with no behaviour of its own.
 */
using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    public class PooledByTypeController : MonoBehaviour
    {
    }
}
