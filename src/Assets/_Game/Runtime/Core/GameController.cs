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

namespace zaltanix.idlecats
{
    /// <summary>The game's start (login, models, farms, map, characters, main menu) and its idle loop.</summary>
    public class GameController : MonoBehaviour
    {
        private const int TUTORIAL_DONE = 100000;
        private const string USER_KEY = "id_user";
        private const float EVOLUTION_LOADING_DURATION = 3;

        public MapController mapController;

        [Inject] private FarmSystem _farmSystem;
        [Inject] private MapSystem _mapSystem;
        [Inject] private CharacterSystem _characterSystem;
        [Inject] private SaveSystem _saveSystem;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private CallFactory _callFactory;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private MenuProvider _menuProvider;

        public GameModel model { get; private set; }
        public FarmSystem farmSystem { get { return _farmSystem; } }
        public bool isEnabled { get; private set; }

        //---------------------------------------
        // Start

        /// <summary>Logs in as the player this device played with, else registers a new one.</summary>
        private void Start()
        {
            _userModel.id_user = PlayerPrefs.GetString(USER_KEY, string.Empty);
            if (string.IsNullOrEmpty(_userModel.id_user))
            {
                Register();
                return;
            }
            _callFactory.Create<CallUserLogin>().Call(call => OnLogin(), call => Register());
        }

        private void Register()
        {
            CallUserRegister call = _callFactory.Create<CallUserRegister>();
            call.device = SystemInfo.deviceUniqueIdentifier;
            call.Call(reply => OnLogin(), reply => Debug.LogError("GameController: login failed, error " + reply.errorCode));
        }

        private void OnLogin()
        {
            PlayerPrefs.SetString(USER_KEY, _userModel.id_user);
            StartGame();
        }

        /// <summary>Fills the game's model from the saved game (a new one if none), builds the farms, the map and the characters.</summary>
        public void StartGame()
        {
            GameConfigStaticModel config = _gameStaticModel.GetGameConfig();
            SaveSystem.SaveData saved = _saveSystem.Load();
            model = saved != null ? saved.game : new GameModel { currentMoney = config.start_money, silos = new SilosModel { silos = config.start_silos } };
            RefreshPremiumResearches();
            _farmSystem.modelManager.Clear();
            foreach (FarmStaticModel farm in _gameStaticModel.farms.Values.OrderBy(f => f.type_index))
            {
                FarmDynamicModel farmSaved = saved != null ? saved.farms.Find(f => f.templateId == farm.id) : null;
                if (farmSaved != null || farm.type_index == 0)
                {
                    _farmSystem.AddFarm(farm, farmSaved);
                }
            }
            _characterSystem.Enable();
            _mapSystem.RefreshMap();
            EarnOffline();
            isEnabled = true;
        }

        private void Update()
        {
            if (!isEnabled)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            model.baseMoneyEarnings = _farmSystem.UpdateSystem(deltaTime);
            model.moneyEarnings = model.baseMoneyEarnings * (1 + model.infinitySeeds * model.infinitySeedBonus);
            model.AddMoney(model.moneyEarnings * deltaTime);
            model.timestamp = _serverTimeController.GetServerTimestamp();
            _characterSystem.UpdateSystem(deltaTime);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused && isEnabled)
            {
                _saveSystem.Save();
            }
        }

        /// <summary>The silos keep what the farms earn while the game is closed, up to their total duration.</summary>
        private void EarnOffline()
        {
            int now = _serverTimeController.GetServerTimestamp();
            if (model.timestamp > 0 && now > model.timestamp)
            {
                model.baseMoneyEarnings = _farmSystem.UpdateSystem(0);
                model.moneyEarnings = model.baseMoneyEarnings * (1 + model.infinitySeeds * model.infinitySeedBonus);
                model.AddMoney(model.moneyEarnings * Math.Min(now - model.timestamp, GetTotalSilosDuration()));
            }
            model.timestamp = now;
        }

        //---------------------------------------
        // Public Methods

        public float GetTotalSilosDuration()
        {
            return model.silos.silos * _gameStaticModel.GetGameConfig().silo_duration * (1 + model.siloDurationIncrease);
        }

        public bool IsSomeTutorialEnabled()
        {
            return model.tutorialProgress.Values.Any(progress => progress >= 0 && progress < TUTORIAL_DONE);
        }

        /// <summary>The premium researches at the levels the player's cards give.</summary>
        public void RefreshPremiumResearches()
        {
            model.premiumResearches.Clear();
            foreach (ResearchStaticModel research in _gameStaticModel.premiumResearches.Values)
            {
                ResearchDynamicModel owned;
                _gameDynamicModel.premiumResearches.TryGetValue(research.id, out owned);
                model.premiumResearches.Add(new ResearchModel(research, owned != null ? owned.level : 0));
            }
        }

        /// <summary>After an evolution: the loading screen shows the new fruit while the farm's map and characters start over.</summary>
        public void ShowEvolutionLoading(FarmModel farmModel)
        {
            EvolutionLoadingScreen screen = _menuProvider.GetMenuNow<EvolutionLoadingScreen>("EvolutionLoadingScreen");
            screen.SetFarmModel(farmModel);
            screen.Show();
            StartCoroutine(HideAfterLoading(screen));
            foreach (CharacterController character in _characterSystem.characters.FindAll(c => c.farmModel == farmModel))
            {
                _characterSystem.RemoveCharacter(character);
            }
            _characterSystem.ResetGameFarmModel(farmModel);
            _mapSystem.ClearMapFarm(farmModel);
            _mapSystem.RefreshMapFarm(farmModel);
        }

        private IEnumerator HideAfterLoading(BasicMenu screen)
        {
            yield return new WaitForSeconds(EVOLUTION_LOADING_DURATION);
            screen.Hide();
        }
    }
}
