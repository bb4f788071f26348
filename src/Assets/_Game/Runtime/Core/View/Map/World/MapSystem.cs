/*
 * Draws the farm map by taking prefabs from GameObjectPool and parenting them under the anchors in
 * MapController, and clears it by unloading pooled children. Map slot i belongs to the farm whose
 * static type_index is i. Owned farms are drawn from their FarmModel, and later slots show locked
 * placeholders, with the build warning on the first of them. Most refresh methods add children
 * without removing earlier ones. The exceptions are RefreshMapCrop, RefreshMapRoads and
 * RefreshMapShippingDepot, which unload first. A full redraw therefore pairs ClearMap with
 * RefreshMap. Prefab names are built from a fixed prefix, the farm's mesh_infix and level + 1.
 */
using System;
using UnityEngine;
using Zenject;
using zaltanix.UISystem;

namespace zaltanix.idlecats
{
    public class MapSystem
    {
        /// <summary>
        /// Zenject fills these fields on injection, so they are null until the object has been
        /// injected.
        /// </summary>
        [Inject] private CharacterSystem _characterSystem;
        [Inject] private GameController _gameController;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private FarmSystem _farmSystem;
        
        //---------------------------------------
        // Public Methods
        
        public void ClearMap()
        {
            MapController mapController = _gameController.mapController;

            int farmsLength = mapController.farms.Length;
            for (int i = 0; i < farmsLength; i++)
            {
                // ClearMapFarm handles crops, the laboratory and vehicles for slot i, but not
                // roads, which this loop clears separately.
                ClearMapFarm(i);
                MapFarmModel mapFarmModel = mapController.farms[i];

                int roadsLength = mapFarmModel.roadTransforms.Length;
                for (int j = 0; j < roadsLength; j++)
                {
                    Transform roadTransform = mapFarmModel.roadTransforms[j];
                    UnloadAllChildren(roadTransform, 0);
                }
            }

            // Silo anchors are emptied but not deactivated; RefreshMap sets their active state
            // again.
            MapSilosModel mapSilosModel = mapController.silos;

            int silosLength = mapSilosModel.siloTransforms.Length;
            for (int i = 0; i < silosLength; i++)
            {
                Transform siloTransform = mapSilosModel.siloTransforms[i];
                UnloadAllChildren(siloTransform, 0);
            }
        }

        public void ClearMapFarm(FarmModel farmModel)
        {
            // This maps a model to its slot through type_index, the same index RefreshMapFarm
            // uses.
            ClearMapFarm(farmModel.staticModel.type_index);
        }

        public void ClearMapFarm(int farmTypeIndex)
        {
            MapController mapController = _gameController.mapController;
            MapFarmModel mapFarmModel = mapController.farms[farmTypeIndex];

            int cropsLength = mapFarmModel.crops.Length;
            for (int i = 0; i < cropsLength; i++)
            {
                MapCropModel mapCropModel = mapFarmModel.crops[i];

                // minIndex 3 keeps the crop anchor's first three children and unloads the crop
                // prefab and anything placed after it.
                UnloadAllChildren(mapCropModel.cropTransform, 3);

                int plantsLength = mapCropModel.plantTransforms.Length;
                for (int j = 0; j < plantsLength; j++)
                {
                    Transform plantTransform = mapCropModel.plantTransforms[j];
                    UnloadAllChildren(plantTransform, 0);
                }
            }

            // The null check is needed because some slots have no build warning anchor.
            if (mapFarmModel.buildFarmWarningTransform != null)
                mapFarmModel.buildFarmWarningTransform.gameObject.SetActive(false);

            Transform laboratoryTransform = mapFarmModel.laboratoryTransform;
            UnloadAllChildren(laboratoryTransform, 0);

            int vehiclesLength = mapFarmModel.vehicleTransforms.Length;
            for (int i = 0; i < vehiclesLength; i++)
            {
                Transform vehicleTransform = mapFarmModel.vehicleTransforms[i];
                UnloadAllChildren(vehicleTransform, 0);
            }
        }

        private void UnloadAllChildren(Transform parentTransform, int minIndex = 0)
        {
            int childrenCount = parentTransform.childCount;
            // Counting down means unloading a child never shifts the index of a child not yet
            // visited. With 5 children and minIndex 3, children 4 and 3 are unloaded and 0 to 2
            // stay.
            for (int i = childrenCount - 1; i >= minIndex; i--)
            {
                Transform child = parentTransform.GetChild(i);
                GameObjectPool.instance.unloadObject(child.gameObject);
            }
        }

        public void RefreshMap()
        {
            MapController mapController = _gameController.mapController;

            // Each owned model i is drawn by RefreshMapFarm, and the roads of slot i get their
            // built variants.
            int farmModelsCount = _farmSystem.modelManager.models.Count;
            for (int i = 0; i < farmModelsCount; i++)
            {
                FarmModel farmModel = _farmSystem.modelManager.models[i];
                MapFarmModel mapFarmModel = mapController.farms[i];

                RefreshMapFarm(farmModel);

                SetMapRoad(mapFarmModel.roadTransforms[0], "ob_carretera_tramo_1", true);
                SetMapRoad(mapFarmModel.roadTransforms[1], "ob_carretera_tramo_2", true);
                SetMapRoad(mapFarmModel.roadTransforms[2], "ob_carreteras_tramo_almacenes", true);
            }

            int farmsLength = mapController.farms.Length;
            // Slots from the owned count up to the array end are locked farms, with crops hidden
            // and placeholders shown.
            for (int i = farmModelsCount; i < farmsLength; i++)
            {
                MapFarmModel mapFarmModel = mapController.farms[i];              

                // The static farm for this slot supplies the mesh_infix that the locked laboratory
                // prefab uses.
                FarmStaticModel farmStaticModel = _gameStaticModel.GetFarmByTypeIndex(i);

                int cropsLength = mapFarmModel.crops.Length;
                for (int j = 0; j < cropsLength; j++)
                {
                    MapCropModel mapCropModel = mapFarmModel.crops[j];
                    mapCropModel.cropTransform.gameObject.SetActive(false);
                }

                Transform laboratoryTransform = mapFarmModel.laboratoryTransform;
                // Level -1 produces suffix _0 in the laboratory prefab name, used here for a farm
                // that is not built.
                SetMapLaboratory(-1, farmStaticModel.mesh_infix, laboratoryTransform);

                mapFarmModel.fullCropWarningTransform.gameObject.SetActive(false);
                mapFarmModel.fullVehicleWarningTransform.gameObject.SetActive(false);

                mapFarmModel.vehicleLineTransform.gameObject.SetActive(false);

                // Only the first unowned slot shows the build warning. With 2 owned farms and 5
                // slots, slot 2 shows it and slots 3 and 4 hide it.
                if (i == _farmSystem.modelManager.models.Count)
                {
                    if (mapFarmModel.buildFarmWarningTransform != null)
                        mapFarmModel.buildFarmWarningTransform.gameObject.SetActive(true); 
                }
                else
                {
                    if (mapFarmModel.buildFarmWarningTransform != null)
                        mapFarmModel.buildFarmWarningTransform.gameObject.SetActive(false);
                }

                int vehiclesLength = mapFarmModel.vehicleTransforms.Length;
                for (int j = 0; j < vehiclesLength; j++)
                {
                    Transform vehicleTransform = mapFarmModel.vehicleTransforms[j];
                    vehicleTransform.gameObject.SetActive(false);
                }

                // Locked farms get the _1 road variants, while owned farms get the _2 variants.
                SetMapRoad(mapFarmModel.roadTransforms[0], "ob_carretera_tramo_1", false);
                SetMapRoad(mapFarmModel.roadTransforms[1], "ob_carretera_tramo_2", false);
                SetMapRoad(mapFarmModel.roadTransforms[2], "ob_carreteras_tramo_almacenes", false);
            }

            MapSilosModel mapSilosModel = mapController.silos;

            // The first silosCount anchors are shown with a silo prefab and the rest are hidden,
            // so the owned count must not exceed the number of anchors.
            int silosCount = _gameController.model.silos.silos;
            for (int i = 0; i < silosCount; i++)
            {
                Transform siloTransform = mapSilosModel.siloTransforms[i];
                siloTransform.gameObject.SetActive(true);

                SetMapSilo(siloTransform);
            }

            int silosLength = mapSilosModel.siloTransforms.Length;
            for (int i = silosCount; i < silosLength; i++)
            {
                Transform siloTransform = mapSilosModel.siloTransforms[i];
                siloTransform.gameObject.SetActive(false);
            }
        }

        public void RefreshMapFarm(FarmModel farmModel)
        {
            MapController mapController = _gameController.mapController;

            MapFarmModel mapFarmModel = mapController.farms[farmModel.staticModel.type_index];

            // Crop slots with an entry in cropLevels are drawn at that level. Characters are
            // created only for levels of 0 or more, while a negative level still gets its crop
            // prefab.
            int cropsCount = farmModel.dynamicModel.cropLevels.Count;
            for (int i = 0; i < cropsCount; i++)
            {
                int crop = farmModel.dynamicModel.cropLevels[i];

                MapCropModel mapCropModel = mapFarmModel.crops[i];

                Transform cropTransform = mapCropModel.cropTransform;
                cropTransform.gameObject.SetActive(true);

                SetMapCrop(crop, farmModel.staticModel.mesh_infix, cropTransform);

                if (crop >= 0)
                {
                    _characterSystem.CreateCropCharacters(farmModel, i);
                }
            }

            int cropsLength = mapFarmModel.crops.Length;
            // Crop anchors beyond the model's cropLevels are still shown and drawn at level -1,
            // which gives prefab suffix _0.
            for (int i = cropsCount; i < cropsLength; i++)
            {
                MapCropModel mapCropModel = mapFarmModel.crops[i];

                Transform cropTransform = mapCropModel.cropTransform;
                cropTransform.gameObject.SetActive(true);

                SetMapCrop(-1, farmModel.staticModel.mesh_infix, cropTransform);
            }

            if (mapFarmModel.buildFarmWarningTransform != null)
                mapFarmModel.buildFarmWarningTransform.gameObject.SetActive(false);

            Transform laboratoryTransform = mapFarmModel.laboratoryTransform;
            // The laboratory prefab follows the farm level, so level 0 loads suffix _1.
            SetMapLaboratory(farmModel.dynamicModel.level, farmModel.staticModel.mesh_infix, laboratoryTransform);

            mapFarmModel.fullCropWarningTransform.gameObject.SetActive(false);
            mapFarmModel.fullVehicleWarningTransform.gameObject.SetActive(false);

            // The vehicle line is shown only for owned farms; RefreshMap hides it for locked
            // slots.
            mapFarmModel.vehicleLineTransform.gameObject.SetActive(true);

            int vehicleModelsCount = farmModel.dynamicModel.vehicleLevels.Count;
            for (int i = 0; i < vehicleModelsCount; i++)
            {
                int vehicle = farmModel.dynamicModel.vehicleLevels[i];

                Transform vehicleTransform = mapFarmModel.vehicleTransforms[i];

                // A vehicle level of 0 or more places the shipping depot first and then the
                // vehicle, so the vehicle ends up as the anchor's last child, which
                // RefreshMapShippingDepot relies on.
                if (vehicle >= 0)
                {
                    vehicleTransform.gameObject.SetActive(true);

                    SetMapShippingDepot(vehicleTransform);

                    Transform vehicleMapTransform = SetMapVehicle(vehicle, vehicleTransform);
                    // This staggers the start of the vehicle loop so vehicles do not move in step.
                    // For i = 4, the offset is 20 - 0.4 = 19.6 s; divided by a 40 s state length,
                    // playback starts at 0.49.
                    float timeOffset = (i % 3) * 20;
                    timeOffset -= i * 0.1f;
                    VehicleController vehicleController = vehicleMapTransform.GetComponent<VehicleController>();
                    AnimatorStateInfo animatorStateInfo = vehicleController.animator.GetCurrentAnimatorStateInfo(0);
                    timeOffset /= animatorStateInfo.length;
                    vehicleController.animator.Play("vehiculo_anim", 0, timeOffset);
                }
                else
                {
                    vehicleTransform.gameObject.SetActive(false);
                }
            }

            int vehiclesLength = mapFarmModel.vehicleTransforms.Length;
            // Vehicle anchors beyond the model's vehicleLevels are hidden.
            for (int i = vehicleModelsCount; i < vehiclesLength; i++)
            {
                Transform vehicleTransform = mapFarmModel.vehicleTransforms[i];
                vehicleTransform.gameObject.SetActive(false);
            }

            // Laboratory characters are created after all map objects for the farm are placed.
            _characterSystem.CreateLaboratoryCharacters(farmModel);
        }

        public void ShowBuildFarmWarning(int farmTypeIndex)
        {
            MapController mapController = _gameController.mapController;
            MapFarmModel mapFarmModel = mapController.farms[farmTypeIndex];

            if (mapFarmModel.buildFarmWarningTransform != null)
                mapFarmModel.buildFarmWarningTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// All road children are unloaded first, so calling this again does not stack road prefabs;
        /// only the first three anchors are refilled.
        /// </summary>
        public void RefreshMapRoads(FarmModel farmModel)
        {
            MapController mapController = _gameController.mapController;
            MapFarmModel mapFarmModel = mapController.farms[farmModel.staticModel.type_index];

            int roadsLength = mapFarmModel.roadTransforms.Length;
            for (int i = 0; i < roadsLength; i++)
            {
                Transform roadTransform = mapFarmModel.roadTransforms[i];
                UnloadAllChildren(roadTransform, 0);
            }
            SetMapRoad(mapFarmModel.roadTransforms[0], "ob_carretera_tramo_1", true);
            SetMapRoad(mapFarmModel.roadTransforms[1], "ob_carretera_tramo_2", true);
            SetMapRoad(mapFarmModel.roadTransforms[2], "ob_carreteras_tramo_almacenes", true);
        }

        public void RefreshMapCrop(FarmModel farmModel, int cropIndex)
        {
            MapController mapController = _gameController.mapController;

            MapFarmModel mapFarmModel = mapController.farms[farmModel.staticModel.type_index];
            int cropLevel = farmModel.dynamicModel.cropLevels[cropIndex];

            MapCropModel mapCropModel = mapFarmModel.crops[cropIndex];

            Transform cropTransform = mapCropModel.cropTransform;
            // The fixed children occupy indices 0 to 2, so index 3 is the current crop prefab.
            // SetParent appends the new prefab, which puts it back at index 3.
            if (cropTransform.childCount > 3)
            {
                GameObject child = cropTransform.GetChild(3).gameObject;
                GameObjectPool.instance.unloadObject(child);
            }
            cropTransform.gameObject.SetActive(true);

            SetMapCrop(cropLevel, farmModel.staticModel.mesh_infix, cropTransform);
        }

        public void RefreshMapSilo(int siloIndex)
        {
            MapController mapController = _gameController.mapController;

            Transform siloTransform = mapController.silos.siloTransforms[siloIndex];
            siloTransform.gameObject.SetActive(true);

            // This adds a silo prefab without unloading any child already under the anchor.
            SetMapSilo(siloTransform);
        }

        public void RefreshMapShippingDepot(FarmModel farmModel, int shippingDepotIndex)
        {
            MapController mapController = _gameController.mapController;

            MapFarmModel mapFarmModel = mapController.farms[farmModel.staticModel.type_index];

            int shippingDepotLevel = farmModel.dynamicModel.vehicleLevels[shippingDepotIndex];

            Transform shippingDepotTransform = mapFarmModel.vehicleTransforms[shippingDepotIndex];
            shippingDepotTransform.gameObject.SetActive(true);

            float normalizedTime = 0;
            // Level 0 means the depot has just been built, so its prefab is added and there is no
            // vehicle to replace. At higher levels, the last child is the current vehicle, whose
            // animation point is read before it is unloaded.
            if ( shippingDepotLevel == 0 )
            {
                SetMapShippingDepot(shippingDepotTransform);
            }
            else
            {
                Transform vehicleTransform = shippingDepotTransform.GetChild(shippingDepotTransform.childCount - 1);
                VehicleController vehicleController = vehicleTransform.GetComponent<VehicleController>();
                normalizedTime = vehicleController.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                GameObjectPool.instance.unloadObject(vehicleTransform.gameObject);
            }

            Transform vehicleMapTransform = SetMapVehicle(shippingDepotLevel, shippingDepotTransform);
            // A normalized time of 0 means there was no previous vehicle, so the new one keeps its
            // default start.
            if (normalizedTime > 0)
            {
                VehicleController vehicleController = vehicleMapTransform.GetComponent<VehicleController>();
                vehicleController.animator.Play("vehiculo_anim", 0, normalizedTime);
            }
        }

        private void SetMapCrop(int level, string meshInfix, Transform parentTransform)
        {
            // The prefab suffix is level + 1, so crop level 2 loads ob_cultivo_<infix>_3 and level
            // -1 loads _0.
            string prefabName = "ob_cultivo_" + meshInfix + "_" + (level + 1);
            SetMapObject(prefabName, parentTransform);
        }

        private void SetMapLaboratory(int level, string meshInfix, Transform parentTransform)
        {
            string prefabName = "ob_laboratorio_" + meshInfix + "_" + (level + 1);
            SetMapObject(prefabName, parentTransform);
        }

        private void SetMapShippingDepot(Transform parentTransform)
        {
            string prefabName = "ob_almacen";
            SetMapObject(prefabName, parentTransform);
        }

        private void SetMapSilo(Transform parentTransform)
        {
            string prefabName = "ob_silo";
            SetMapObject(prefabName, parentTransform);
        }

        private Transform SetMapVehicle(int level, Transform parentTransform)
        {
            string prefabName = "vehiculo_" + (level + 1);
            return SetMapObject(prefabName, parentTransform);
        }

        /// <summary>
        /// isBuilt picks suffix _2 and false picks _1.
        /// </summary>
        private void SetMapRoad(Transform parentTransform, string prefabName, bool isBuilt)
        {
            if (isBuilt)
            {
                SetMapObject(prefabName + "_2", parentTransform);
            }
            else
            {
                SetMapObject(prefabName + "_1", parentTransform);
            }
        }

        /// <summary>
        /// Every map object comes from the pool and is returned through
        /// GameObjectPool.instance.unloadObject when cleared.
        /// </summary>
        private Transform SetMapObject(string prefabName, Transform parentTransform)
        {
            GameObject go = GameObjectPool.instance.getObject(prefabName);

            Transform transform = go.GetComponent<Transform>();
            // SetParent without a second argument keeps the world pose, so the local scale,
            // position and rotation are reset to sit the prefab exactly on its anchor.
            transform.SetParent(parentTransform);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            return transform;
        }
    }
}
