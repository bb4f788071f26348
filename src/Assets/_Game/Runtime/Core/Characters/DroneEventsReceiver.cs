/*
 * Exposes one method that deactivates the GameObject this component is on.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class DroneEventsReceiver : MonoBehaviour
    {
        public DroneEventsReceiver()
        {

        }

        public void DisableObject()
        {
            gameObject.SetActive(false);
        }
    }
}
