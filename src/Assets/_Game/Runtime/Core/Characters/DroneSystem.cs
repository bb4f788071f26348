/*
 * Runs each drone through a cycle of waiting and flying. Enable takes one drone per static drone
 * model from the pool, injects it, hides it and sets its first wait to the model's start_time.
 * UpdateSystem gets the elapsed time: for a visible drone it counts down its lifetime, and once
 * that runs out and the drone is not processing, it hides the drone and picks a random wait within
 * the model's bounds. A hidden drone whose wait runs out flies to a random farm's laboratory for
 * FLIGHT_DURATION seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats
{
    public class DroneSystem
    {
        private const float FLIGHT_DURATION = 20;

        [Inject]
        private GameController _gameController;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private FarmSystem _farmSystem;
        [Inject]
        private DiContainer _zenject;

        private readonly Dictionary<DroneController, float> _waitTimes = new Dictionary<DroneController, float>();
        private readonly List<DroneController> _drones = new List<DroneController>();

        public void Enable()
        {
            foreach (DroneStaticModel droneModel in _gameStaticModel.drones.Values)
            {
                // The pool key is "Drone_" plus the model id, which matches the drone prefab names
                // set up in MainScene.
                GameObject droneObject = GameObjectPool.instance.getObject("Drone_" + droneModel.id);
                _zenject.InjectGameObject(droneObject);
                DroneController drone = droneObject.GetComponent<DroneController>();
                drone.Hide();
                _waitTimes[drone] = droneModel.start_time;
                _drones.Add(drone);
            }
        }

        public void UpdateSystem(float deltaTime)
        {
            foreach (DroneController drone in _drones)
            {
                if (drone.gameObject.activeSelf)
                {
                    drone.lifeTimeLeft -= deltaTime;
                    // A drone still processing stays visible past its lifetime until processing
                    // ends.
                    if (drone.lifeTimeLeft <= 0 && !drone.isProcessing)
                    {
                        drone.Hide();
                        // The static model is found by the drone type's name, so drone ids must
                        // match eType member names.
                        DroneStaticModel droneModel = _gameStaticModel.GetDrone(drone.type.ToString());
                        _waitTimes[drone] = Random.Range(droneModel.min_wait_time, droneModel.max_wait_time);
                    }
                }
                else if ((_waitTimes[drone] -= deltaTime) <= 0)
                {
                    Fly(drone);
                }
            }
        }

        private void Fly(DroneController drone)
        {
            List<FarmModel> farms = _farmSystem.modelManager.models;
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count-1 can be chosen.
            FarmModel farm = farms[Random.Range(0, farms.Count)];
            // farm.id indexes the map's farms array, so in the main scene ids must lie between 0
            // and FARMS-1.
            drone.cachedTransform.position = _gameController.mapController.farms[farm.id].laboratoryTransform.position;
            drone.Show();
            drone.PlayAction(DroneController.eAction.Idle);
            drone.lifeTimeLeft = FLIGHT_DURATION;
        }
    }
}
