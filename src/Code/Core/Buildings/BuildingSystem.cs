/*
 * Runs the client side of the building lifecycle: creating, levelling up, finishing construction
 * on time or for gems, boosting production and collecting resources. Each operation finds the
 * building in the warehouse, checks its state and returns an ErrorCodes value (CollectResources
 * returns an amount instead). It then refreshes the cached server time, changes the
 * BuildingDynamicModel in the local player's model and may send the matching server call stamped
 * with Timestamp. Init registers the saved buildings in the warehouse, and StartBuilding and
 * EndBuilding keep the constructing map in step with bIsBuilding.
 */
using System;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.controllers;
using zaltanix.resources;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game;
using Zenject;

namespace zaltanix.buildings
{
    public class BuildingSystem
    {
        [Inject] private DiContainer _container;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<Building> _buildingWarehouse;
        [Inject] private BuildingsController _buildingsController;
        [Inject] private ServerTimeController _timeController;
        [Inject] private UserController _userController;
        [Inject] private CallFactory _callFactory;

        /// <summary>
        /// Server time as a double, refreshed by UpdateTime. Comparisons use it as is, while stored
        /// times use the truncated Timestamp, so 1060.8 becomes 1060.
        /// </summary>
        private double _time;

        private int Timestamp { get { return (int)_time; } }

        //---------------------------------------
        // Public Methods

        public void Init()
        {
            // Sets _time so that CheckBuildCompletion, which never refreshes it, has a current
            // time straight after Init.
            UpdateTime();
            foreach (BuildingDynamicModel data in _gameDynamicModel.buildings.Values)
            {
                Building building = Add(data);
                if (building.IsBuilding)
                    _buildingsController.constructing[building.Id] = building;
            }
        }

        public void UpdateTime()
        {
            _time = _timeController.GetTime();
        }

        /// <summary>
        /// Returns the first free numbered id: with farm_1 and farm_2 taken it gives farm_3, and
        /// with only farm_2 taken it reuses farm_1.
        /// </summary>
        public string GetNewBuildingId(string templateId)
        {
            int index = 1;
            while (_gameDynamicModel.buildings.ContainsKey(templateId + "_" + index))
                index++;
            return templateId + "_" + index;
        }

        /// <summary>
        /// The template check runs before the duplicate check, and the new data leaves level at 0
        /// and goes straight into construction.
        /// </summary>
        public int Create(string buildingId, string templateId, bool sendCall)
        {
            BuildingStaticModel template = _gameStaticModel.GetBuilding(templateId);
            if (template == null)
                return ErrorCodes.BuildingsTemplateNotFound;
            if (_gameDynamicModel.buildings.ContainsKey(buildingId))
                return ErrorCodes.BuildingsAlreadyExists;

            // Refreshed before StartBuilding so that buildEndTime counts from now; build_time 60
            // at Timestamp 1000 gives 1060.
            UpdateTime();
            var data = new BuildingDynamicModel { id = buildingId, templateId = templateId };
            _gameDynamicModel.buildings[buildingId] = data;
            StartBuilding(Add(data));
            if (sendCall)
                _callFactory.Send<CallCreate>(call => { call.StaticId = templateId; call.Id = buildingId; call.Time = Timestamp; });
            return ErrorCodes.BuildingsNone;
        }

        /// <summary>
        /// Gems are checked before Create, so a player short of gems gets no building. With
        /// sendCall, both CallCreate and CallLevelUpInstantly are sent.
        /// </summary>
        public int CreateInstantly(string buildingId, string templateId, bool sendCall)
        {
            BuildingStaticModel template = _gameStaticModel.GetBuilding(templateId);
            if (template != null && !HasGems(template))
                return ErrorCodes.BuildingsNotEnoughResources;
            int error = Create(buildingId, templateId, sendCall);
            return error == ErrorCodes.BuildingsNone ? FinishBuildInstantly(buildingId, sendCall) : error;
        }

        public int Build(string buildingId, int level, bool sendCall)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            if (building == null)
                return ErrorCodes.BuildingsNotFound;
            if (building.IsBuilding)
                return ErrorCodes.BuildingsIsBuilding;
            // A request for a level the building has already left is rejected, so a repeated call
            // cannot level it twice.
            if (building.Level != level)
                return ErrorCodes.BuildingsWrongLevel;

            UpdateTime();
            // Banks the stock made so far before StartBuilding pauses production; EndBuilding
            // later resumes it from buildEndTime.
            Produce(building);
            building.Data.level++;
            StartBuilding(building);
            if (sendCall)
                _callFactory.Send<CallLevelUp>(call => { call.Id = buildingId; call.Time = Timestamp; });
            return ErrorCodes.BuildingsNone;
        }

        public bool CheckBuildCompletion(string buildingId)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            // Reads the cached _time without refreshing it, so call UpdateTime first for a current
            // answer. Unknown or idle buildings give false.
            return building != null && building.IsBuilding && _time >= building.Data.buildEndTime;
        }

        public int FinishBuild(string buildingId, bool sendCall)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            int error = CheckFinish(building);
            if (error != ErrorCodes.BuildingsNone)
                return error;
            UpdateTime();
            if (_time < building.Data.buildEndTime)
                return ErrorCodes.BuildingsNotFinished;

            EndBuilding(building);
            if (sendCall)
                _callFactory.Send<CallFinishLevelUp>(call => { call.Id = buildingId; call.Time = Timestamp; });
            return ErrorCodes.BuildingsNone;
        }

        public int FinishBuildInstantly(string buildingId, bool sendCall)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            int error = CheckFinish(building);
            if (error != ErrorCodes.BuildingsNone)
                return error;
            if (!HasGems(building.Template))
                return ErrorCodes.BuildingsNotEnoughResources;

            UpdateTime();
            _userController.AddResourceAmount("gems", -building.Template.instant_price);
            // Moving buildEndTime to now makes EndBuilding restart production from this moment
            // rather than from the planned end.
            building.Data.buildEndTime = Timestamp;
            EndBuilding(building);
            if (sendCall)
                _callFactory.Send<CallLevelUpInstantly>(call => { call.Id = buildingId; call.Time = Timestamp; });
            return ErrorCodes.BuildingsNone;
        }

        public int BoostProduction(string buildingId)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            if (building == null)
                return ErrorCodes.BuildingsNotFound;
            if (building.IsBuilding)
                return ErrorCodes.BuildingsIsBuilding;
            UpdateTime();
            // Produce runs before the boost is set, so the elapsed time is credited at the old
            // rate and an expired boost can be cleared instead of blocking a new one. The stock
            // changes even when this returns AlreadyBoosted.
            Produce(building);
            if (building.Data.bIsBoosted == 1)
                return ErrorCodes.BuildingsAlreadyBoosted;

            building.Data.bIsBoosted = 1;
            building.Data.boostEndTime = Timestamp + building.Template.boost_time;
            _callFactory.Send<CallBoost>(call => { call.Id = buildingId; call.Time = Timestamp; });
            return ErrorCodes.BuildingsNone;
        }

        public int CollectResources(string buildingId)
        {
            Building building = _buildingWarehouse.Find(buildingId);
            // Returns 0, not an error code, for an unknown building or one under construction.
            if (building == null || building.IsBuilding)
                return 0;
            UpdateTime();
            Produce(building);
            int amount = building.Data.storedResources;
            // The stock is moved into the player's production_resource, and no server call is sent
            // when nothing was collected.
            if (amount > 0)
            {
                building.Data.storedResources = 0;
                _userController.AddResourceAmount(building.Template.production_resource, amount);
                _callFactory.Send<CallCollect>(call => { call.Id = buildingId; call.Time = Timestamp; });
            }
            return amount;
        }

        public int GetPremiumForResource(string resource, int amount)
        {
            ResourceStaticModel model = _gameStaticModel.GetResource(resource);
            // Rounds the gem cost up using double division: 250 units at 100 per gem gives 2.5, so
            // 3 gems, and 0 units costs 0.
            return (int)Math.Ceiling(amount / (double)model.units_per_gem);
        }

        //---------------------------------------
        // Private Methods

        private Building Add(BuildingDynamicModel data)
        {
            // The building is initialised with its template and registered under data.id, the key
            // the public methods pass to Find.
            Building building = _container.Resolve<Building>();
            building.Init(_gameStaticModel.GetBuilding(data.templateId), data);
            _buildingWarehouse.RegisterAndResolve(data.id, building);
            return building;
        }

        private void StartBuilding(Building building)
        {
            building.Data.bIsBuilding = 1;
            // Callers refresh _time first, so the end time is the current Timestamp plus
            // build_time.
            building.Data.buildEndTime = Timestamp + building.Template.build_time;
            _buildingsController.constructing[building.Id] = building;
        }

        private void EndBuilding(Building building)
        {
            building.Data.bIsBuilding = 0;
            // Production resumes from the end of construction: with buildEndTime 1060 and a finish
            // handled at 1100, the next Produce still credits the seconds since 1060.
            building.Data.lastProductionTime = building.Data.buildEndTime;
            _buildingsController.constructing.Remove(building.Id);
        }

        private int CheckFinish(Building building)
        {
            if (building == null)
                return ErrorCodes.BuildingsNotFound;
            return building.IsBuilding ? ErrorCodes.BuildingsNone : ErrorCodes.BuildingsNotBuilding;
        }

        private bool HasGems(BuildingStaticModel template)
        {
            return _userController.GetResourceAmount("gems") >= template.instant_price;
        }

        private void Produce(Building building)
        {
            BuildingDynamicModel data = building.Data;
            // Nothing is made during construction or when no time has passed since the last
            // production.
            if (building.IsBuilding || _time <= data.lastProductionTime)
                return;
            // Boosted time is the part of the elapsed span that lies before boostEndTime, and it
            // never drops below 0.
            double boosted = data.bIsBoosted == 1 ? Math.Max(0, Math.Min(_time, data.boostEndTime) - data.lastProductionTime) : 0;
            // Each boosted second counts boost_factor times in total. For example, production 2,
            // last 1000, now 1100, boostEndTime 1050 and factor 3 give 2 * (100 + 50 * 2) = 400.
            double made = building.Template.production * (_time - data.lastProductionTime + boosted * (building.Template.boost_factor - 1));
            // The product is truncated to an int and the stock is capped at capacity, so any
            // output beyond capacity is lost.
            data.storedResources = Math.Min(building.Template.capacity, data.storedResources + (int)made);
            data.lastProductionTime = Timestamp;
            // Clears an expired boost only after the remaining boosted part has been credited
            // above.
            if (data.bIsBoosted == 1 && _time >= data.boostEndTime)
                data.bIsBoosted = 0;
        }
    }
}
