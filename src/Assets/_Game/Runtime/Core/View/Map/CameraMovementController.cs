/*
 * Holds read-only flags for camera movement and zoom. Movement follows the component's own enabled
 * state through Unity's OnEnable and OnDisable, while zoom starts false and changes only through
 * EnableZoom and DisableZoom.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class CameraMovementController : MonoBehaviour
    {
        public CameraZoom cameraZoom;

        public bool isMoveEnabled { get; private set; }

        public void OnEnable()
        {
            isMoveEnabled = true;
        }

        public void OnDisable()
        {
            isMoveEnabled = false;
        }
    }

    public class CameraZoom : MonoBehaviour
    {
        public bool isZoomEnabled { get; private set; }

        public void EnableZoom()
        {
            isZoomEnabled = true;
        }

        public void DisableZoom()
        {
            isZoomEnabled = false;
        }
    }
}
