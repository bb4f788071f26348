/*
 * Serializable anchor layouts for one farm on the map and its crops, filled in the inspector.
 * MapSystem indexes these arrays by position and parents pooled prefabs under them.
 */
using System;
using UnityEngine;

namespace zaltanix.idlecats
{
    [Serializable]
    public class MapCropModel
    {
        /// <summary>
        /// MapSystem keeps the first three children of this anchor; the crop prefab is appended
        /// after them at index 3.
        /// </summary>
        public Transform cropTransform;
        public Transform[] managerSpotTransforms;
        public Transform scarecrowTransform;
        public Transform[] farmerSpotTransforms;
        public Transform[] plantTransforms;
    }

    [Serializable]
    public class MapFarmModel
    {
        public MapCropModel[] crops;
        public Transform fullCropWarningTransform;
        public Transform laboratoryTransform;
        public Transform buildFarmWarningTransform;
        public Transform[] mayorSpotTransforms;
        public Transform scientistSpotTransform;
        public Transform mechanicSpotTransform;
        /// <summary>
        /// RefreshMap and RefreshMapRoads use the first three entries, so each farm needs at least
        /// three road anchors.
        /// </summary>
        public Transform[] roadTransforms;
        
        public Transform vehicleLineTransform;
        public Transform fullVehicleWarningTransform;
        public Transform[] vehicleTransforms;
    }
}
