/*
 * Drives every cat character on the farms. Enable copies each map farm's spot transforms into
 * runtime GameFarmModel and GameCropModel state. The Create methods spawn farmers, managers,
 * mayors, mechanics and scientists from the object pool, and UpdateSystem advances each one's
 * timer-based action state machine once per call. Enable must run before any Create method,
 * because they all index _gameFarmModels by the farm's type_index. Farmers on a crop share its
 * free-spot list: each claims a spot on creation and swaps it for another when it walks. Every
 * action sets a duration in timeLeft, and the next action is chosen when that timer reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats
{
    public class CharacterSystem
    {
        [Inject]
        private GameController _gameController;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private FarmSystem _farmSystem;

        /// <summary>
        /// Seconds a character idles (farmers also when Tired) before choosing again. Farmer and
        /// mayor timers drain at animator speed, so at farmer tap speed 2 this 2 s idle lasts 1 s
        /// of real time.
        /// </summary>
        private const float FARMER_IDLE_DURATION = 2;
        private const float MANAGER_IDLE_DURATION = 5;
        private const float MAYOR_IDLE_DURATION = 5;
        private const float MECHANIC_IDLE_DURATION = 5;
        private const float SCIENTIST_IDLE_DURATION = 5;

        /// <summary>
        /// Farmer walk speed in units per second at animator speed 1, and also the animator speed
        /// farmers use while working without a tap bonus.
        /// </summary>
        private const float FARMER_SPEED = 1;
        /// <summary>
        /// A standing farmer plays Idle when the farm's resistance percentage is at or above this
        /// value, otherwise Tired.
        /// </summary>
        private const float TIRED_RESISTANCE_LIMIT = 0.1f;
        /// <summary>
        /// Animator speed for farmers while tapValueMultiplier exceeds 1. Because timers and
        /// walking both scale with animator speed, it also doubles how fast work timers drain and
        /// how fast they walk.
        /// </summary>
        private const float MANAGER_TAP_ANIMATION_SPEED = 2;
        /// <summary>
        /// Pool keys run from Farmer1 to Farmer5, chosen in CreateFarmer.
        /// </summary>
        private const int FARMER_SKINS_COUNT = 5;

        /// <summary>
        /// Runtime spot state per farm, indexed by the farm's static type_index. It stays null
        /// until Enable runs.
        /// </summary>
        private GameFarmModel[] _gameFarmModels;

        /// <summary>
        /// Every live character, in the order UpdateSystem ticks them. The public getter returns
        /// this same list, not a copy.
        /// </summary>
        private List<CharacterController> _characters = new List<CharacterController>();
        public List<CharacterController> characters { get { return _characters; } }

        public CharacterSystem()
        {

        }

        /// <summary>
        /// Builds one GameFarmModel per map farm, in map order, so a FarmModel's type_index
        /// addresses the map farm at that position. Calling it again replaces all runtime state and
        /// drops every spot claim.
        /// </summary>
        public void Enable()
        {
            // Each FarmModel later finds its entry in this array by staticModel.type_index.
            MapFarmModel[] mapFarmModels = _gameController.mapController.farms;
            _gameFarmModels = new GameFarmModel[mapFarmModels.Length];
            for (int farmIndex = 0; farmIndex < mapFarmModels.Length; farmIndex++)
            {
                MapFarmModel mapFarmModel = mapFarmModels[farmIndex];
                GameFarmModel gameFarmModel = new GameFarmModel();
                _gameFarmModels[farmIndex] = gameFarmModel;
                gameFarmModel.crops = new GameCropModel[mapFarmModel.crops.Length];
                for (int cropIndex = 0; cropIndex < mapFarmModel.crops.Length; cropIndex++)
                {
                    MapCropModel mapCropModel = mapFarmModel.crops[cropIndex];
                    GameCropModel gameCropModel = new GameCropModel();
                    gameFarmModel.crops[cropIndex] = gameCropModel;

                    // Both lists start with the same transforms. GetFreeFarmerSpot consumes the
                    // free list and walks give spots back, while the full list stays untouched so
                    // ResetGameFarmModel can rebuild from it.
                    gameCropModel.freeFarmerSpotTransforms = new List<Transform>(mapCropModel.farmerSpotTransforms.Length);
                    gameCropModel.allFarmerSpotTransforms = new List<Transform>(mapCropModel.farmerSpotTransforms.Length);
                    for (int farmerSpotIndex = 0; farmerSpotIndex < mapCropModel.farmerSpotTransforms.Length; farmerSpotIndex++)
                    {
                        Transform farmerSpotTransform = mapCropModel.farmerSpotTransforms[farmerSpotIndex];
                        gameCropModel.freeFarmerSpotTransforms.Add(farmerSpotTransform);
                        gameCropModel.allFarmerSpotTransforms.Add(farmerSpotTransform);
                    }

                    // These spot arrays are shared by reference with the map data, not copied.
                    // Managers rest at index 1 and move to index 0 for Work.
                    gameCropModel.managerSpotTransforms = mapCropModel.managerSpotTransforms;

                }
                gameFarmModel.mayorSpotTransforms = mapFarmModel.mayorSpotTransforms;
                gameFarmModel.mechanicSpotTransform = mapFarmModel.mechanicSpotTransform;
                gameFarmModel.scientistSpotTransform = mapFarmModel.scientistSpotTransform;

            }
        }

        /// <summary>
        /// Refills every crop's free-spot list on this farm from the full list, releasing every
        /// claim farmers made there.
        /// </summary>
        public void ResetGameFarmModel(FarmModel farmModel)
        {
            // Returns without effect if Enable has not run yet or the farm's type_index has no
            // runtime entry.
            if (_gameFarmModels == null || farmModel.staticModel.type_index >= _gameFarmModels.Length)
            {
                return;
            }
            GameFarmModel gameFarmModel = _gameFarmModels[farmModel.staticModel.type_index];

            for (int cropIndex = 0; cropIndex < gameFarmModel.crops.Length; cropIndex++)
            {
                GameCropModel gameCropModel = gameFarmModel.crops[cropIndex];
                // Clearing and re-adding keeps the same list instance and restores the spots in
                // map order.
                gameCropModel.freeFarmerSpotTransforms.Clear();
                for (int i = 0; i < gameCropModel.allFarmerSpotTransforms.Count; i++)
                {
                    gameCropModel.freeFarmerSpotTransforms.Add(gameCropModel.allFarmerSpotTransforms[i]);
                }
            }
        }

        /// <summary>
        /// Ticks every character once, dispatching on its type. A type outside the five cases is
        /// skipped.
        /// </summary>
        public void UpdateSystem(float deltaTime)
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                CharacterController characterController = _characters[i];
                switch (characterController.type)
                {
                    case CharacterController.eType.FARMER:
                        {
                            RefreshFarmerAction(characterController, deltaTime);
                            break;
                        }
                    case CharacterController.eType.MANAGER:
                        {
                            RefreshManagerAction(characterController, deltaTime);
                            break;
                        }
                    case CharacterController.eType.MAYOR:
                        {
                            RefreshMayorAction(characterController, deltaTime);
                            break;
                        }
                    case CharacterController.eType.MECHANIC:
                        {
                            RefreshMechanicAction(characterController, deltaTime);
                            break;
                        }
                    case CharacterController.eType.SCIENTIST:
                        {
                            RefreshScientistAction(characterController, deltaTime);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Adds each laboratory character whose research has at least one level and whose slot on
        /// the farm is still empty. Repeated calls therefore create each one at most once per farm
        /// while its slot stays filled.
        /// </summary>
        public void CreateLaboratoryCharacters(FarmModel farmModel)
        {
            GameModel gameModel = _gameController.model;

            //Mayor
            ResearchModel friendTownHallResearch = gameModel.GetResearchByTemplateId("FRIEND_TOWNHALL");
            if (friendTownHallResearch.level > 0 && farmModel.mayor == null)
            {
                CreateMayor(farmModel);
            }

            //Mechanic
            ResearchModel mechanicResearch = gameModel.GetResearchByTemplateId("MECHANIC");
            if (mechanicResearch.level > 0 && farmModel.mechanic == null)
            {
                CreateMechanic(farmModel);
            }

            //Scientist
            ResearchModel scientificResearch = gameModel.GetResearchByTemplateId("SCIENTIFIC");
            if (scientificResearch.level > 0 && farmModel.scientist == null)
            {
                CreateScientist(farmModel);
            }
        }


        /// <summary>
        /// A manager appears only on crops with a positive plant rate. The farmer count comes from
        /// the farm model, and each farmer gets its index for skin choice.
        /// </summary>
        public void CreateCropCharacters(FarmModel farmModel, int cropIndex)
        {
            if (farmModel.plantsIncreasePerMin > 0)
            {
                CreateManager(farmModel, cropIndex);
            }

            int numFarmers = farmModel.GetNumFarmers();
            for (int i = 0; i < numFarmers; i++)
            {
                CreateFarmer(farmModel, cropIndex, i);
            }
        }

        /// <summary>
        /// Drops the character from the update list and returns its object to the pool. The farm
        /// model's lists and the character's claimed spot are left unchanged.
        /// </summary>
        public void RemoveCharacter(CharacterController characterController)
        {
            _characters.Remove(characterController);
            GameObjectPool.instance.unloadObject(characterController.gameObject, true);
        }

        /// <summary>
        /// Farmer state machine with three regimes. While producing, farmers cycle work, rest and
        /// walks. With no production but a tap bonus, they keep working or walking. Otherwise they
        /// finish their current step and settle into Idle or Tired.
        /// </summary>
        private void RefreshFarmerAction(CharacterController characterController, float deltaTime)
        {
            FarmModel model = characterController.farmModel;
            // The timer drains at the speed set on the previous tick, because the new speed is
            // assigned below. At speed 2, a 4.101 s Work1 ends after about 2.05 s of real time.
            characterController.timeLeft = Mathf.Max(characterController.timeLeft - (deltaTime * characterController.animator.speed), 0);
            // Producing regime: the plant rate is positive and either the crop is below its cap or
            // a tap bonus keeps farmers busy even when full.
            if (model.plantsIncreasePerMin > 0 && ((model.plants < model.maxPlants) || model.tapValueMultiplier > 1))
            {
                if (model.tapValueMultiplier > 1)
                {
                    characterController.animator.speed = MANAGER_TAP_ANIMATION_SPEED;
                }
                else
                {
                    characterController.animator.speed = FARMER_SPEED;
                }
                switch (characterController.currentAction)
                {
                    case CharacterController.eAction.Idle:
                    case CharacterController.eAction.Tired:
                        {
                            if (characterController.timeLeft <= 0)
                            {
                                // Rest always leads straight back into one of the two work
                                // animations.
                                ChooseRandomFarmerWork(characterController);
                            }
                            break;
                        }
                    case CharacterController.eAction.Work1:
                    case CharacterController.eAction.Work2:
                        {
                            if (characterController.timeLeft <= 0)
                            {
                                // After work, the farmer picks evenly among Work1, Work2,
                                // standing, and running to a new spot.
                                ChooseRandomFarmerAction(characterController);
                            }
                            break;
                        }
                    case CharacterController.eAction.Run:
                        {
                            // MoveCharacter still returns true on the frame it lands on the
                            // target, so arrival is handled on a later tick once the distance is
                            // zero.
                            bool moving = MoveCharacter(characterController, deltaTime);
                            if (!moving)
                            {
                                // Snaps position and rotation to the spot, so the farmer ends
                                // facing the spot's authored direction instead of its walking
                                // direction.
                                InitializeTransform(characterController.cachedTransform, characterController.targetSpot);
                                ChooseRandomFarmerWork(characterController);
                            }
                            break;
                        }
                }
            }
            else
            {
                // Reached only when plantsIncreasePerMin is zero or less, because a positive rate
                // with a tap bonus takes the first branch. Standing is never chosen here.
                if (model.tapValueMultiplier > 1)
                {
                    switch (characterController.currentAction)
                    {
                        case CharacterController.eAction.Idle:
                        case CharacterController.eAction.Tired:
                            {
                                if (characterController.timeLeft <= 0)
                                {
                                    ChooseRandomFarmerWorkOrMove(characterController);
                                }
                                break;
                            }
                        case CharacterController.eAction.Work1:
                        case CharacterController.eAction.Work2:
                            {
                                if (characterController.timeLeft <= 0)
                                {
                                    ChooseRandomFarmerWorkOrMove(characterController);
                                }
                                break;
                            }
                        case CharacterController.eAction.Run:
                            {
                                bool moving = MoveCharacter(characterController, deltaTime);
                                if (!moving)
                                {
                                    InitializeTransform(characterController.cachedTransform, characterController.targetSpot);
                                    // Arriving under a tap bonus still leads straight into work.
                                    ChooseRandomFarmerWork(characterController);
                                }
                                break;
                            }
                    }
                }
                else
                {
                    switch (characterController.currentAction)
                    {
                        // An idle farmer stays idle until production or a tap bonus resumes, and
                        // its timer is ignored meanwhile.
                        case CharacterController.eAction.Idle:
                            {
                                break;
                            }
                        case CharacterController.eAction.Tired:
                            {
                                // A tired farmer switches to Idle once resistance climbs back to
                                // TIRED_RESISTANCE_LIMIT.
                                if (characterController.farmModel.GetResistancePercentage() >= TIRED_RESISTANCE_LIMIT)
                                {
                                    PlayFarmerIdle(characterController);
                                }
                                break;
                            }
                        case CharacterController.eAction.Work1:
                        case CharacterController.eAction.Work2:
                            {
                                if (characterController.timeLeft <= 0)
                                {
                                    // Work is allowed to run out its timer before the farmer
                                    // stands. A walk in progress likewise finishes first.
                                    PlayFarmerStanding(characterController);
                                }
                                break;
                            }
                        case CharacterController.eAction.Run:
                            {
                                bool moving = MoveCharacter(characterController, deltaTime);
                                if (!moving)
                                {
                                    InitializeTransform(characterController.cachedTransform, characterController.targetSpot);
                                    PlayFarmerStanding(characterController);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Steps the character toward targetSpot by deltaTime × FARMER_SPEED × animator speed,
        /// capped at the remaining distance so it never overshoots. It returns false only when
        /// already on the spot. Example: 0.5 units away with deltaTime 0.1 and speed 2 gives a 0.2
        /// step. Mayors use the same speed constant.
        /// </summary>
        private bool MoveCharacter(CharacterController characterController, float deltaTime)
        {
            Vector3 position = characterController.cachedTransform.position;
            Vector3 direction = characterController.targetSpot.position - position;
            float distance = direction.magnitude;
            if (distance > 0)
            {
                // Dividing by the distance already computed normalizes the direction; the distance
                // > 0 check rules out division by zero.
                direction = direction / distance;
                float distanceDelta = Mathf.Min(deltaTime * FARMER_SPEED * characterController.animator.speed, distance);
                Vector3 newPos = position + direction * distanceDelta;
                characterController.cachedTransform.position = newPos;
                return true;
            }

            return false;
        }

        private void ChooseRandomFarmerAction(CharacterController characterController)
        {
            // The integer Range excludes its upper bound, so 0 to 3 are drawn and the default case
            // is the run, each with a 25% chance.
            int index = UnityEngine.Random.Range(0, 4);
            switch (index)
            {
                case 0:
                    {
                        PlayFarmerWork1(characterController);
                        break;
                    }
                case 1:
                    {
                        PlayFarmerWork2(characterController);
                        break;
                    }
                case 2:
                    {
                        PlayFarmerStanding(characterController);
                        break;
                    }
                default:
                    {
                        PlayFarmerRun(characterController);
                        break;
                    }
            }
        }

        private void ChooseRandomFarmerWorkOrMove(CharacterController characterController)
        {
            // Draws 0 to 2: Work1, Work2 or a run, one third each, with no standing option.
            int index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    {
                        PlayFarmerWork1(characterController);
                        break;
                    }
                case 1:
                    {
                        PlayFarmerWork2(characterController);
                        break;
                    }
                default:
                    {
                        PlayFarmerRun(characterController);
                        break;
                    }
            }
        }

        private void ChooseRandomFarmerWork(CharacterController characterController)
        {
            // Draws only 0 or 1, so one of the two cases always matches.
            int index = UnityEngine.Random.Range(0, 2);
            switch (index)
            {
                case 0:
                    {
                        PlayFarmerWork1(characterController);
                        break;
                    }
                case 1:
                    {
                        PlayFarmerWork2(characterController);
                        break;
                    }
            }
        }

        private void PlayFarmerWork1(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Work1);
            // The duration is set after PlayAction, so it belongs to the new action. It is
            // measured in animator-scaled time.
            characterController.timeLeft = 4.101f;
        }

        private void PlayFarmerWork2(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Work2);
            characterController.timeLeft = 3.999f;
        }

        /// <summary>
        /// Both outcomes last FARMER_IDLE_DURATION. Resistance decides whether the pose is rested
        /// or tired.
        /// </summary>
        private void PlayFarmerStanding(CharacterController characterController)
        {
            if (characterController.farmModel.GetResistancePercentage() >= TIRED_RESISTANCE_LIMIT)
            {
                PlayFarmerIdle(characterController);
            }
            else
            {
                PlayFarmerTired(characterController);
            }
        }

        private void PlayFarmerRun(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Run);
            // Zeroed because a run ends on arrival, not on a timer.
            characterController.timeLeft = 0;
            // The new spot is claimed before the old one is released, so the random pick can never
            // return the spot the farmer currently holds.
            Transform destination = GetFreeFarmerSpot(characterController);
            characterController.currentCrop.freeFarmerSpotTransforms.Add(characterController.targetSpot);
            characterController.targetSpot = destination;
            // Faces the destination for the walk. InitializeTransform replaces this rotation with
            // the spot's own on arrival.
            characterController.cachedTransform.LookAt(destination);
        }

        private void PlayFarmerIdle(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Idle);
            characterController.timeLeft = FARMER_IDLE_DURATION;
        }

        private void PlayFarmerTired(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Tired);
            characterController.timeLeft = FARMER_IDLE_DURATION;
        }

        /// <summary>
        /// Manager cycle: idle at spot 1, then Break1, Break2 or Work, and after any of them time
        /// out it snaps back to spot 1 and idles again. Its timer uses real time, unlike farmers
        /// and the mayor.
        /// </summary>
        private void RefreshManagerAction(CharacterController characterController, float deltaTime)
        {
            characterController.timeLeft = Mathf.Max(characterController.timeLeft - deltaTime, 0);
            switch (characterController.currentAction)
            {
                case CharacterController.eAction.Idle:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            ChooseRandomManagerAction(characterController);
                        }
                        break;
                    }
                case CharacterController.eAction.Break1:
                case CharacterController.eAction.Break2:
                case CharacterController.eAction.Work:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            // Breaks already play at spot 1, so this snap only moves a manager
                            // that was working at spot 0.
                            Transform targetSpot = characterController.currentCrop.managerSpotTransforms[1];
                            InitializeTransform(characterController.cachedTransform, targetSpot);
                            characterController.PlayAction(CharacterController.eAction.Idle);
                            characterController.timeLeft = MANAGER_IDLE_DURATION;
                        }
                        break;
                    }
            }
        }

        private void ChooseRandomManagerAction(CharacterController characterController)
        {
            // One third chance each. Only Work relocates the manager, to spot 0.
            int index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break1);
                        characterController.timeLeft = 6.0f;
                        break;
                    }
                case 1:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break2);
                        characterController.timeLeft = 8.0f;
                        break;
                    }
                default:
                    {
                        Transform targetSpot = characterController.currentCrop.managerSpotTransforms[0];
                        InitializeTransform(characterController.cachedTransform, targetSpot);
                        characterController.PlayAction(CharacterController.eAction.Work);
                        characterController.timeLeft = 2.734f;
                        break;
                    }
            }
        }

        /// <summary>
        /// Mayor cycle: Idle and Break1 alternate on their timers. After a break, the mayor may
        /// also walk to the neighbouring spot along mayorSpotTransforms, then rest again on
        /// arrival. The timer drains at animator speed, which this class never changes for mayors.
        /// </summary>
        private void RefreshMayorAction(CharacterController characterController, float deltaTime)
        {
            characterController.timeLeft = Mathf.Max(characterController.timeLeft - (deltaTime * characterController.animator.speed), 0);
            switch (characterController.currentAction)
            {
                case CharacterController.eAction.Idle:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            ChooseRandomMayorBreak(characterController);
                        }
                        break;
                    }
                case CharacterController.eAction.Break1:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            // Only a finished break can start a walk; a finished idle leads to
                            // idle or a break again.
                            ChooseRandomMayorAction(characterController);
                        }
                        break;
                    }
                case CharacterController.eAction.Run:
                    {
                        bool moving = MoveCharacter(characterController, deltaTime);
                        if (!moving)
                        {
                            InitializeTransform(characterController.cachedTransform, characterController.targetSpot);
                            ChooseRandomMayorBreak(characterController);
                        }
                        break;
                    }
            }
        }

        private void ChooseRandomMayorAction(CharacterController characterController)
        {
            int index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    {
                        PlayMayorIdle(characterController);
                        break;
                    }
                case 1:
                    {
                        PlayMayorBreak(characterController);
                        break;
                    }
                default:
                    {
                        PlayMayorRun(characterController);
                        break;
                    }
            }
        }

        private void ChooseRandomMayorBreak(CharacterController characterController)
        {
            int index = UnityEngine.Random.Range(0, 2);
            switch (index)
            {
                case 0:
                    {
                        PlayMayorIdle(characterController);
                        break;
                    }
                case 1:
                    {
                        PlayMayorBreak(characterController);
                        break;
                    }
            }
        }

        private void PlayMayorIdle(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Idle);
            characterController.timeLeft = MAYOR_IDLE_DURATION;
        }

        private void PlayMayorBreak(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Break1);
            characterController.timeLeft = 6.0f;
        }

        /// <summary>
        /// Mayor spots are not claimed or released like farmer spots, since each farm holds a
        /// single mayor slot.
        /// </summary>
        private void PlayMayorRun(CharacterController characterController)
        {
            characterController.PlayAction(CharacterController.eAction.Run);
            characterController.timeLeft = 0;
            Transform destination = GetNextMayorSpot(characterController);
            characterController.targetSpot = destination;
            characterController.cachedTransform.LookAt(destination);
        }

        /// <summary>
        /// Walks the mayor back and forth along mayorSpotTransforms, reversing at either end. With
        /// 4 spots: going forward from index 3, index 4 is out of range, so it heads to 2 and turns
        /// back. Going backward from index 0, it heads to 1 and turns forward. The turn-around
        /// indices need at least two spots.
        /// </summary>
        private Transform GetNextMayorSpot(CharacterController characterController)
        {
            GameFarmModel gameFarmModel = characterController.currentFarm;
            Transform destination;
            int index = gameFarmModel.GetMayorSpotIndex(characterController.targetSpot);
            if (characterController.isNormalDirection)
            {
                int validIndex = index + 1;
                if (validIndex >= gameFarmModel.mayorSpotTransforms.Length)
                {
                    validIndex = gameFarmModel.mayorSpotTransforms.Length - 2;
                    characterController.isNormalDirection = false;
                }
                destination = gameFarmModel.mayorSpotTransforms[validIndex];
            }
            else
            {
                int validIndex = index - 1;
                if (validIndex < 0)
                {
                    validIndex = 1;
                    characterController.isNormalDirection = true;
                }
                destination = gameFarmModel.mayorSpotTransforms[validIndex];
            }
            return destination;
        }

        /// <summary>
        /// Mechanic cycle: after MECHANIC_IDLE_DURATION of Idle, it plays Break1 (8 s), Break2 (6
        /// s) or Work (5.2 s), then returns to Idle. It never moves, and its timer uses real time.
        /// </summary>
        private void RefreshMechanicAction(CharacterController characterController, float deltaTime)
        {
            characterController.timeLeft = Mathf.Max(characterController.timeLeft - deltaTime, 0);
            switch (characterController.currentAction)
            {
                case CharacterController.eAction.Idle:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            ChooseRandomMechanicAction(characterController);
                        }
                        break;
                    }
                case CharacterController.eAction.Break1:
                case CharacterController.eAction.Break2:
                case CharacterController.eAction.Work:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            characterController.PlayAction(CharacterController.eAction.Idle);
                            characterController.timeLeft = MECHANIC_IDLE_DURATION;
                        }
                        break;
                    }
            }
        }

        private void ChooseRandomMechanicAction(CharacterController characterController)
        {
            // Each of the three actions has a one-third chance.
            int index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break1);
                        characterController.timeLeft = 8.0f;
                        break;
                    }
                case 1:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break2);
                        characterController.timeLeft = 6.0f;
                        break;
                    }
                default:
                    {
                        characterController.PlayAction(CharacterController.eAction.Work);
                        characterController.timeLeft = 5.2f;
                        break;
                    }
            }
        }

        /// <summary>
        /// Same cycle as the mechanic, with 8 s, 8 s and 6 s actions and SCIENTIST_IDLE_DURATION of
        /// idling. The scientist never moves.
        /// </summary>
        private void RefreshScientistAction(CharacterController characterController, float deltaTime)
        {
            characterController.timeLeft = Mathf.Max(characterController.timeLeft - deltaTime, 0);
            switch (characterController.currentAction)
            {
                case CharacterController.eAction.Idle:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            ChooseRandomScientistAction(characterController);
                        }
                        break;
                    }
                case CharacterController.eAction.Break1:
                case CharacterController.eAction.Break2:
                case CharacterController.eAction.Work:
                    {
                        if (characterController.timeLeft <= 0)
                        {
                            characterController.PlayAction(CharacterController.eAction.Idle);
                            characterController.timeLeft = SCIENTIST_IDLE_DURATION;
                        }
                        break;
                    }
            }
        }

        private void ChooseRandomScientistAction(CharacterController characterController)
        {
            int index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break1);
                        characterController.timeLeft = 8.0f;
                        break;
                    }
                case 1:
                    {
                        characterController.PlayAction(CharacterController.eAction.Break2);
                        characterController.timeLeft = 8.0f;
                        break;
                    }
                default:
                    {
                        characterController.PlayAction(CharacterController.eAction.Work);
                        characterController.timeLeft = 6.0f;
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes and returns a random spot from the crop's free list, and the caller holds it
        /// until releasing it, as PlayFarmerRun does. Range(0, Count) picks any index from 0 to
        /// Count − 1, so the list must not be empty.
        /// </summary>
        private Transform GetFreeFarmerSpot(CharacterController characterController)
        {
            GameCropModel gameCropModel = characterController.currentCrop;
            int index = UnityEngine.Random.Range(0, gameCropModel.freeFarmerSpotTransforms.Count);
            Transform spot = gameCropModel.freeFarmerSpotTransforms[index];
            gameCropModel.freeFarmerSpotTransforms.RemoveAt(index);
            return spot;
        }

        /// <summary>
        /// Spawns one farmer on a free spot of the crop. It registers the farmer both in the update
        /// list and in farmModel.farmers.
        /// </summary>
        public void CreateFarmer(FarmModel farmModel, int cropIndex, int farmerIndex)
        {
            // Skins cycle through 1 to 5 by farmer and crop index, so neighbouring crops start on
            // different skins. Farmer 3 on crop 4 gives (7 % 5) + 1 = 3, pool key Farmer3.
            int skinIndex = ((farmerIndex + cropIndex) % FARMER_SKINS_COUNT) + 1;
            GameObject characterObject = GameObjectPool.instance.getObject("Farmer" + skinIndex);
            CharacterController characterController = characterObject.GetComponent<CharacterController>();
            int farmIndex = farmModel.staticModel.type_index;
            GameFarmModel gameFarmModel = _gameFarmModels[farmIndex];
            GameCropModel gameCropModel = gameFarmModel.crops[cropIndex];
            characterController.currentFarm = gameFarmModel;
            // currentCrop must be set before GetFreeFarmerSpot, which reads it to claim a spot.
            characterController.currentCrop = gameCropModel;

            characterController.farmModel = farmModel;
            Transform spot = GetFreeFarmerSpot(characterController);
            InitializeTransform(characterController.cachedTransform, spot);
            _characters.Add(characterController);
            characterController.Enable();
            // This default is replaced by every branch below, each of which sets its own duration.
            characterController.timeLeft = FARMER_IDLE_DURATION;
            // Records the claimed spot so the farmer's first run returns it to the free list.
            characterController.targetSpot = spot;
            characterController.animator.speed = FARMER_SPEED;
            // On a producing crop, farmers start in Work1, Work2 or standing, one third each;
            // otherwise they start standing.
            if (characterController.farmModel.plantsIncreasePerMin > 0)
            {
                int index = UnityEngine.Random.Range(0, 3);
                switch (index)
                {
                    case 0:
                        {
                            PlayFarmerWork1(characterController);
                            break;
                        }
                    case 1:
                        {
                            PlayFarmerWork2(characterController);
                            break;
                        }
                    default:
                        {
                            PlayFarmerStanding(characterController);
                            break;
                        }
                }
            }
            else
            {
                PlayFarmerStanding(characterController);
            }

            // Advancing the animator by a random 0 to 1 s offsets this character's animation from
            // others spawned in the same frame.
            float updateOffset = UnityEngine.Random.Range(0.0f, 1.0f);
            characterController.animator.Update(updateOffset);
            farmModel.farmers.Add(characterController);
        }

        /// <summary>
        /// Spawns the crop's manager at resting spot 1, then immediately picks its first action,
        /// which may move it to spot 0.
        /// </summary>
        public void CreateManager(FarmModel farmModel, int cropIndex)
        {
            GameObject characterObject = GameObjectPool.instance.getObject("Manager");
            CharacterController characterController = characterObject.GetComponent<CharacterController>();
            int farmIndex = farmModel.staticModel.type_index;
            GameFarmModel gameFarmModel = _gameFarmModels[farmIndex];
            GameCropModel gameCropModel = gameFarmModel.crops[cropIndex];
            Transform spot = gameCropModel.managerSpotTransforms[1];
            characterController.currentFarm = gameFarmModel;
            InitializeTransform(characterController.cachedTransform, spot);
            _characters.Add(characterController);
            characterController.Enable();
            // Overwritten by ChooseRandomManagerAction below, since each of its branches sets a
            // duration.
            characterController.timeLeft = MANAGER_IDLE_DURATION;
            // Must be set before ChooseRandomManagerAction, whose Work branch reads this crop's
            // manager spots.
            characterController.currentCrop = gameCropModel;
            characterController.farmModel = farmModel;
            characterController.targetSpot = spot;
            ChooseRandomManagerAction(characterController);
            float updateOffset = UnityEngine.Random.Range(0.0f, 1.0f);
            characterController.animator.Update(updateOffset);
            farmModel.managers.Add(characterController);
        }

        /// <summary>
        /// Spawns the mayor on a random spot with a random walking direction. It stores the mayor
        /// as farmModel.mayor, which CreateLaboratoryCharacters checks to avoid duplicates.
        /// </summary>
        public void CreateMayor(FarmModel farmModel)
        {
            GameObject characterObject = GameObjectPool.instance.getObject("Mayor");
            CharacterController characterController = characterObject.GetComponent<CharacterController>();
            int farmIndex = farmModel.staticModel.type_index;
            GameFarmModel gameFarmModel = _gameFarmModels[farmIndex];
            // Any index from 0 to Length − 1 can be drawn, so the mayor may start at either end of
            // its path.
            int spotIndex = UnityEngine.Random.Range(0, gameFarmModel.mayorSpotTransforms.Length);
            Transform spot = gameFarmModel.mayorSpotTransforms[spotIndex];
            characterController.currentFarm = gameFarmModel;
            InitializeTransform(characterController.cachedTransform, spot);
            _characters.Add(characterController);
            characterController.Enable();
            characterController.timeLeft = MAYOR_IDLE_DURATION;
            characterController.farmModel = farmModel;
            characterController.targetSpot = spot;
            // Reuses spotIndex for a coin flip: 1 walks toward higher spot indices first, 0 toward
            // lower ones.
            spotIndex = UnityEngine.Random.Range(0, 2);
            if (spotIndex == 1)
            {
                characterController.isNormalDirection = true;
            }
            else
            {
                characterController.isNormalDirection = false;
            }
            ChooseRandomMayorBreak(characterController);
            float updateOffset = UnityEngine.Random.Range(0.0f, 1.0f);
            characterController.animator.Update(updateOffset);
            farmModel.mayor = characterController;
        }

        /// <summary>
        /// Spawns the mechanic at the farm's single mechanic spot, where it stays. The slot is
        /// filled by storing it in farmModel.mechanic.
        /// </summary>
        public void CreateMechanic(FarmModel farmModel)
        {
            GameObject characterObject = GameObjectPool.instance.getObject("Mechanic");
            CharacterController characterController = characterObject.GetComponent<CharacterController>();
            int farmIndex = farmModel.staticModel.type_index;
            GameFarmModel gameFarmModel = _gameFarmModels[farmIndex];
            Transform spot = gameFarmModel.mechanicSpotTransform;
            characterController.currentFarm = gameFarmModel;
            InitializeTransform(characterController.cachedTransform, spot);
            _characters.Add(characterController);
            characterController.Enable();
            characterController.timeLeft = MECHANIC_IDLE_DURATION;
            characterController.farmModel = farmModel;
            characterController.targetSpot = spot;
            ChooseRandomMechanicAction(characterController);
            float updateOffset = UnityEngine.Random.Range(0.0f, 1.0f);
            characterController.animator.Update(updateOffset);
            farmModel.mechanic = characterController;
        }

        /// <summary>
        /// Spawns the scientist at the farm's single scientist spot. The slot is filled by storing
        /// it in farmModel.scientist.
        /// </summary>
        public void CreateScientist(FarmModel farmModel)
        {
            GameObject characterObject = GameObjectPool.instance.getObject("Scientist");
            CharacterController characterController = characterObject.GetComponent<CharacterController>();
            int farmIndex = farmModel.staticModel.type_index;
            GameFarmModel gameFarmModel = _gameFarmModels[farmIndex];
            Transform spot = gameFarmModel.scientistSpotTransform;
            characterController.currentFarm = gameFarmModel;
            InitializeTransform(characterController.cachedTransform, spot);
            _characters.Add(characterController);
            characterController.Enable();
            characterController.timeLeft = SCIENTIST_IDLE_DURATION;
            characterController.farmModel = farmModel;
            characterController.targetSpot = spot;
            ChooseRandomScientistAction(characterController);
            float updateOffset = UnityEngine.Random.Range(0.0f, 1.0f);
            characterController.animator.Update(updateOffset);
            farmModel.scientist = characterController;
        }

        /// <summary>
        /// Copies world position and rotation from the spot and resets local scale to 1, so an
        /// object taken from the pool starts unscaled whatever it was before.
        /// </summary>
        private void InitializeTransform(Transform cachedTransform, Transform referenceTransform)
        {
            cachedTransform.position = referenceTransform.position;
            cachedTransform.rotation = referenceTransform.rotation;
            cachedTransform.localScale = Vector3.one;
        }
    }
}
