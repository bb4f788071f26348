/*
 * Polls the building system every frame and raises EventBuildingCompleted once for each finished
 * construction. Initialize and Tick first refresh the system's time. Buildings that then report
 * completion are removed from the controller's constructing set and announced on the message bus.
 */
using System.Collections.Generic;
using System.Linq;
using zaltanix.buildings;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Core.Game.Base.Events
{
    public class EventBuildingCompleted : IMessageBusEvent
    {
        public Building building;
    }

    public class BuildingsEventsDispatcher : IInitializable, ITickable
    {
        [Inject] private BuildingSystem _buildingSystem;
        [Inject] private BuildingsController _buildingsController;
        [Inject] private IMessageBus _messageBus;

        public void Initialize()
        {
            _buildingSystem.UpdateTime();
        }

        public void Tick()
        {
            _buildingSystem.UpdateTime();
            if (_buildingsController.constructing.Count == 0)
                return;
            // Collected into a list before any removal, so the set is not changed while it is
            // being enumerated.
            List<Building> completed = _buildingsController.constructing.Values.Where(b => _buildingSystem.CheckBuildCompletion(b.Id)).ToList();
            foreach (Building building in completed)
            {
                _buildingsController.constructing.Remove(building.Id);
                _messageBus.Notify(new EventBuildingCompleted { building = building });
            }
        }
    }
}
