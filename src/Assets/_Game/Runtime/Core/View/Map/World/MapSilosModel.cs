/*
 * A serializable list of silo anchors; MapSystem shows one for each silo the player owns.
 */
using System;
using UnityEngine;

namespace zaltanix.idlecats
{
    [Serializable]
    public class MapSilosModel
    {
        public Transform[] siloTransforms;
    }
}
