/*
 * Drives the session. It logs in, registering a new user when no id is stored or the login fails.
 * StartGame then builds the game model from the save or the config, sets up quests, sales,
 * challenges and premium researches, creates farms, credits offline earnings and shows the main
 * menu. Each frame after that, it takes the base earnings rate from FarmSystem, applies the seed
 * bonus and the video power-up, adds the frame's money, advances characters and drones, redraws
 * plants and warnings and checks the current challenge. It also saves on pause and updates quest
 * and achievement progress.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Utils;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.idlecats.Analytics;
using zaltanix.inapp;

namespace zaltanix.idlecats
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Tutorial progress at this value or above counts as finished.
        /// </summary>
        public const int TUTORIAL_DONE = 100000;
        private const string USER_KEY = "id_user";
        private const float EVOLUTION_LOADING_DURATION = 3;
        private const string CHALLENGES = "CHALLENGES";
        private const int VIDEO_POWER_UP_MULTIPLIER = 2;

        public MapController mapController;

        [Inject] private FarmSystem _farmSystem;
        [Inject] private MapSystem _mapSystem;
        [Inject] private CharacterSystem _characterSystem;
        [Inject] private DroneSystem _droneSystem;
        [Inject] private SaveSystem _saveSystem;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private CallFactory _callFactory;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private BadgesDispatcher _badgesDispatcher;
        [Inject] private MenuController _menuController;
        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject] private NativeInAppSystem _nativeInAppSystem;
        [Inject] private IAnalyticsProvider _analyticsController;
        [Inject] private DiContainer _container;

        public GameModel model { get; private set; }
        public FarmSystem farmSystem { get { return _farmSystem; } }
        public bool isEnabled { get; private set; }

        //---------------------------------------
        // Start

        private void Start()
        {
            // A missing stored id reads as empty, which sends the player to registration.
            _userModel.id_user = PlayerPrefs.GetString(USER_KEY, string.Empty);
            if (string.IsNullOrEmpty(_userModel.id_user))
            {
                Register();
                return;
            }
            // A failed login falls back to registering a new user.
            _callFactory.Create<CallUserLogin>().Call(call => OnLogin(), call => Register());
        }

        private void Register()
        {
            CallUserRegister call = _callFactory.Create<CallUserRegister>();
            call.device = SystemInfo.deviceUniqueIdentifier;
            call.Call(reply => OnLogin(), reply => ShowLoginFail());
        }

        private void ShowLoginFail()
        {
            LoginFailPopup popup = _menuProvider.GetMenuNow<LoginFailPopup>("LoginFailPopup");
            popup.SetDescriptionText(Language.Get("UI_LOGIN_FAIL_DESCRIPTION"));
            // Accepting the popup calls Start again, which retries the whole login from the stored
            // id.
            popup.SetAcceptButtonCallback(Start);
            _menuController.ShowMainMenu(popup, false);
        }

        private void OnLogin()
        {
            // Stores the current user id so the next launch logs in instead of registering.
            PlayerPrefs.SetString(USER_KEY, _userModel.id_user);
            _analyticsController.Initialize();
            _container.Instantiate<TaskTrackAppLaunch>().Run();
            _nativeInAppSystem.LoadNativeInApps();
            StartGame();
        }

        public void StartGame()
        {
            GameConfigStaticModel config = _gameStaticModel.GetGameConfig();
            SaveSystem.SaveData saved = _saveSystem.Load();
            // With no save, the game starts with the configured money and silos.
            model = saved != null ? saved.game : new GameModel { currentMoney = config.start_money, silos = new SilosModel { silos = config.start_silos } };
            TaskInitWarehouses.InitQuestGroupsWarehouse((Zaltanix.Game.GameDynamicModel)_gameDynamicModel, (Zaltanix.Game.GameStaticModel)_gameStaticModel, _questsGroupsWarehouse);
            TaskInitWarehouses.InitSalesWarehouse((Zaltanix.Game.GameDynamicModel)_gameDynamicModel, _salesWarehouse);
            TaskCreateLocalSale.RegisterSale(_gameStaticModel.GetSaleTier(TaskCreateLocalSale.LOCAL_SALE_TIER));
            // Set before any farm is added, because AddFarm's refresh reads the premium research
            // values from this model.
            SetNewChallenge();
            RefreshPremiumResearches();
            // Clears any models left from an earlier call, so StartGame can run again.
            _farmSystem.modelManager.Clear();
            // Farms are added in type_index order; a farm is created only if it has saved progress
            // or is the one at index 0.
            foreach (FarmStaticModel farm in _gameStaticModel.farms.Values.OrderBy(f => f.type_index))
            {
                FarmDynamicModel farmSaved = saved != null ? saved.farms.Find(f => f.templateId == farm.id) : null;
                if (farmSaved != null || farm.type_index == 0)
                {
                    _farmSystem.AddFarm(farm, farmSaved);
                }
            }
            _characterSystem.Enable();
            _droneSystem.Enable();
            _mapSystem.RefreshMap();
            // Credited before isEnabled turns on, so Update does not run until money and timestamp
            // are set.
            EarnOffline();
            isEnabled = true;
            _menuController.ShowMainMenu(_menuProvider.GetMenuNow<MainMenu>("MainMenu"), false);
            QuestGroup dailyRewards = _questsGroupsWarehouse.Find(DailyRewardPopup.dailyRewardsID);
            // The daily reward popup opens only on the day's first session, and only when that
            // quest group exists and has quests.
            if (_userModel.isfirstSessionOfDay && dailyRewards != null && dailyRewards.Data.quests.Length > 0)
            {
                _menuProvider.GetMenuNow<DailyRewardPopup>("DailyRewardPopup").Show();
            }
        }

        private void Update()
        {
            // Nothing runs until StartGame has finished, which also keeps a null model from being
            // read.
            if (!isEnabled)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            int now = _serverTimeController.GetServerTimestamp();
            RefreshEarnings(deltaTime, now);
            // moneyEarnings is a rate per second, so the frame's money is rate × deltaTime; for
            // example, 12 per second over 0.5 s adds 6.
            model.AddMoney(model.moneyEarnings * deltaTime);
            // Storing server time every frame gives EarnOffline the last active time when a saved
            // model is loaded.
            model.timestamp = now;
            _characterSystem.UpdateSystem(deltaTime);
            _droneSystem.UpdateSystem(deltaTime);
            RefreshMapFarms();
            RefreshChallenge();
        }

        private void RefreshMapFarms()
        {
            foreach (FarmModel farmModel in _farmSystem.modelManager.models)
            {
                // Map farms are indexed by the farm id, the template's type_index.
                MapFarmModel mapFarmModel = mapController.farms[farmModel.id];
                mapFarmModel.fullCropWarningTransform.gameObject.SetActive(farmModel.cropWarningMode == FarmModel.eWarningMode.ENABLED);
                mapFarmModel.fullVehicleWarningTransform.gameObject.SetActive(farmModel.vehicleWarningMode == FarmModel.eWarningMode.ENABLED);
                for (int i = 0; i < farmModel.cropPlantModes.Count; i++)
                {
                    Transform[] spots = mapFarmModel.crops[i].plantTransforms;
                    // The number of plants shown scales with fill: 50 of 100 plants over 8 spots
                    // shows 4. A crop whose level is below 0 shows none.
                    int shown = farmModel.dynamicModel.cropLevels[i] < 0 ? 0 : (int)(farmModel.plants / farmModel.maxPlants * spots.Length);
                    // Skips a crop whose count has not changed, so its spots are touched only when
                    // the count changes.
                    if (shown == farmModel.cropPlantModes[i])
                    {
                        continue;
                    }
                    farmModel.cropPlantModes[i] = shown;
                    for (int j = 0; j < spots.Length; j++)
                    {
                        // A spot takes a plant from the pool only the first time it is shown;
                        // after that it is only switched on or off.
                        if (j < shown && spots[j].childCount == 0)
                        {
                            GameObjectPool.instance.getObject("ob_planta_" + farmModel.staticModel.mesh_infix).transform.SetParent(spots[j], false);
                        }
                        spots[j].gameObject.SetActive(j < shown);
                    }
                }
            }
        }

        private void OnApplicationPause(bool paused)
        {
            // Saves only once the game has started; before StartGame the model is unset.
            if (paused && isEnabled)
            {
                _saveSystem.Save();
            }
        }

        private void RefreshEarnings(float deltaTime, int now)
        {
            model.baseMoneyEarnings = _farmSystem.UpdateSystem(deltaTime);
            // The video power-up is active while its end timestamp is still in the future.
            bool videoPowerUp = model.finishVideoPowerUpTimestamp > now;
            // Example: a base of 10 per second, 4 seeds at a 0.5 bonus each and an active power-up
            // give 10 × (1 + 2) × 2 = 60.
            model.moneyEarnings = model.baseMoneyEarnings * (1 + model.infinitySeeds * model.infinitySeedBonus) * (videoPowerUp ? VIDEO_POWER_UP_MULTIPLIER : 1);
        }

        // The silos keep what the farms earn while the game is closed, up to their total duration.
        private void EarnOffline()
        {
            int now = _serverTimeController.GetServerTimestamp();
            // Skipped on a first run, when the timestamp is 0, and when server time has not moved
            // past the stored time.
            if (model.timestamp > 0 && now > model.timestamp)
            {
                // A deltaTime of zero refreshes the rates without growing plants or adding to
                // fruits sold.
                RefreshEarnings(0, now);
                // Example: with 7200 s of silo duration, 3600 s away credits 3600 × rate, while
                // 18000 s away credits only 7200 × rate.
                model.AddMoney(model.moneyEarnings * Math.Min(now - model.timestamp, GetTotalSilosDuration()));
            }
            model.timestamp = now;
        }

        //---------------------------------------
        // Public Methods

        public float GetTotalSilosDuration()
        {
            // Example: 3 silos of 600 s each with a 0.5 increase give 3 × 600 × 1.5 = 2700 s.
            return model.silos.silos * _gameStaticModel.GetGameConfig().silo_duration * (1 + model.siloDurationIncrease);
        }

        public bool IsSomeTutorialEnabled()
        {
            // Progress below 0, or at TUTORIAL_DONE and above, counts as no tutorial running.
            return model.tutorialProgress.Values.Any(progress => progress >= 0 && progress < TUTORIAL_DONE);
        }

        public void RefreshPremiumResearches()
        {
            model.premiumResearches.Clear();
            foreach (ResearchStaticModel research in _gameStaticModel.premiumResearches.Values)
            {
                ResearchDynamicModel owned;
                // A premium research the player does not own gets level 0.
                _gameDynamicModel.premiumResearches.TryGetValue(research.id, out owned);
                model.premiumResearches.Add(new ResearchModel(research, owned != null ? owned.level : 0));
            }
        }

        //---------------------------------------
        // Quests

        public void IncreaseQuestProgress(LocalQuestModel.eType type, double amount)
        {
            foreach (LocalQuestModel quest in GetLocalQuests(type))
            {
                // Applies to the current quest and the current challenge whenever their type
                // matches.
                quest.progressValue += amount;
            }
        }

        public void SetQuestProgress(LocalQuestModel.eType type, double value)
        {
            foreach (LocalQuestModel quest in GetLocalQuests(type))
            {
                // Keeps the highest value seen, so progress set this way never goes down.
                quest.progressValue = Math.Max(quest.progressValue, value);
            }
        }

        public void ResetQuestProgress()
        {
            // Zeroes progress only for transport capacity quests.
            foreach (LocalQuestModel quest in GetLocalQuests(LocalQuestModel.eType.TRANSPORT_CAPACITY))
            {
                quest.progressValue = 0;
            }
        }

        public void RefreshAchievementProgress(LocalQuestModel.eType type)
        {
            // The type's offset from TOMATO_EVOLUTION is used as the farm id; for example, the
            // value one past it looks up farm 1.
            FarmModel farmModel = _farmSystem.GetModel(type - LocalQuestModel.eType.TOMATO_EVOLUTION);
            // The achievement's total is the farm's number of fruit levels minus one.
            _badgesDispatcher.IncrementAchievement(type.ToString(), 1, farmModel.staticModel.fruit_values.Length - 1);
        }

        public void SetNewChallenge()
        {
            QuestGroup challenges = _questsGroupsWarehouse.Find(CHALLENGES);
            // Picks the first incomplete challenge, in the group's values order, whose group has
            // no stored local challenge; it is null when the group is missing or none qualify.
            Quest next = challenges == null ? null : challenges.Quests.Values.FirstOrDefault(q => !q.IsCompleted && !model.currentLocalChallenges.ContainsKey(q.Template.group_id));
            model.currentChallenge = next;
            model.currentLocalChallenge = next == null ? null : new LocalQuestModel { id = next.Id, tier = next.Template.group_tier };
        }

        private LocalQuestModel[] GetLocalQuests(LocalQuestModel.eType type)
        {
            // Gathers whichever of the current quest and the current challenge match the type,
            // skipping null ones.
            return new[] { model.currentLocalQuest, model.currentLocalChallenge }.Where(quest => quest != null && quest.type == type).ToArray();
        }

        private void RefreshChallenge()
        {
            Quest challenge = model.currentChallenge;
            if (challenge == null)
            {
                return;
            }
            double[] goals = challenge.Template.local_goal_values;
            // Goals come in pairs per farm: goals[i] is the required level and goals[i + 1] the
            // required plants for farm i / 2. Example: {1, 50, 0, 20} needs farm 0 at level 1 with
            // 50 plants and farm 1 at level 0 with 20.
            for (int i = 0; i < goals.Length; i += 2)
            {
                FarmModel farmModel = _farmSystem.GetModel(i / 2);
                // Any missing farm or unmet goal stops the check until the next frame.
                if (farmModel == null || farmModel.dynamicModel.level != (int)goals[i] || farmModel.plants < goals[i + 1])
                {
                    return;
                }
            }
            // Storing the completed challenge under its group keeps SetNewChallenge from picking
            // that group again.
            model.currentLocalChallenges[challenge.Template.group_id] = model.currentLocalChallenge;
            SetNewChallenge();
            _menuProvider.GetMenuNow<MainMenu>("MainMenu").RefreshQuestButton();
        }

        public void ShowEvolutionLoading(FarmModel farmModel)
        {
            EvolutionLoadingScreen screen = _menuProvider.GetMenuNow<EvolutionLoadingScreen>("EvolutionLoadingScreen");
            screen.SetFarmModel(farmModel);
            screen.Show();
            // The screen is hidden after the loading duration by a coroutine running on this
            // component.
            StartCoroutine(HideAfterLoading(screen));
            // FindAll copies the matches into a new list, so removing characters does not change
            // the list being looped over; the farm's spots and map are rebuilt afterwards.
            foreach (CharacterController character in _characterSystem.characters.FindAll(c => c.farmModel == farmModel))
            {
                _characterSystem.RemoveCharacter(character);
            }
            _characterSystem.ResetGameFarmModel(farmModel);
            _mapSystem.ClearMapFarm(farmModel);
            _mapSystem.RefreshMapFarm(farmModel);
        }

        public void ShowArcaneLoading(int addition, int previousAmount)
        {
            ArcaneLoadingScreen screen = _menuProvider.GetMenuNow<ArcaneLoadingScreen>("ArcaneLoadingScreen");
            // Shows the amount going from previousAmount to previousAmount + addition.
            screen.SetAmounts(previousAmount, previousAmount + addition);
            screen.Show();
        }

        private IEnumerator HideAfterLoading(BasicMenu screen)
        {
            yield return new WaitForSeconds(EVOLUTION_LOADING_DURATION);
            screen.Hide();
        }
    }
}
