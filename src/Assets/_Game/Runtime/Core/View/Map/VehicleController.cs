/*
 * Exposes the vehicle's Animator for other code to drive.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class VehicleController : MonoBehaviour
    {
        public Animator animator;
    }
}
