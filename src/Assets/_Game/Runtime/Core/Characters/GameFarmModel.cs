/*
 * Holds the scene transforms where characters stand on a farm: farmer and manager spots for each
 * crop, plus the spots for the mayor, mechanic and scientist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class GameCropModel
    {
        public List<Transform> freeFarmerSpotTransforms;
        public List<Transform> allFarmerSpotTransforms;
        public Transform[] managerSpotTransforms;
    }

    public class GameFarmModel
    {
        public GameCropModel[] crops;
        public Transform[] mayorSpotTransforms;
        public Transform mechanicSpotTransform;
        public Transform scientistSpotTransform;

        public int GetMayorSpotIndex(Transform spot)
        {
            // Returns -1 when the transform is not in the array; a mayor spot's index is its
            // position in this array.
            return Array.IndexOf(mayorSpotTransforms, spot);
        }
    }
}
