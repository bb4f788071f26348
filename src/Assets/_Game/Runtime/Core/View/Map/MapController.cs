/*
 * A scene component holding the inspector references that MapSystem reads: the farm map slots, the
 * silo anchors and the camera and effect objects.
 */
using zaltanix.idlecats;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class MapController : MonoBehaviour
    {
        public CameraMovementController cameraMovementController;
        
        public Transform[] farmTransforms;
        public Transform silosTransform;

        public MapFarmModel[] farms;
        public MapSilosModel silos;

        public ParticleSystem targetCropFx;
    }
}
