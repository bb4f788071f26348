/*
 * The main game HUD. It keeps money, gems, earnings and per-farm widgets in step with the game
 * model and opens the popups behind its buttons. OnInAnimationStart caches colors, subscribes to
 * gem changes, wires the plant and warning widgets and hides the transient widgets. It then calls
 * Update, which re-shows the widgets that apply from the farm, booster and timer state.
 * OnOutAnimationStart releases the gem subscription and clears the locks it set. The
 * LockMoney/LockGems pairs freeze the labels until the matching Unlock call writes the current
 * value back.
 */
using zaltanix.coreserver.calls.inbox;
using zaltanix.coreserver.calls.offline;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.inbox;
using zaltanix.coreserver.controllers;
using zaltanix.frameworks.uiElements;
using zaltanix.input;
using zaltanix.ui;
using zaltanix.video;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Base.Analytics.Events;
using Zaltanix.Core.Game.Base.Logic.Quests;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Logging;
using Zaltanix.Frameworks.Quests.Warehouses;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlecats {
	public class MainMenu : IdleCatsBasicMenu {
		/// <summary>
		/// Records which icon the quest button last showed, so the info text or challenge popup
		/// appears only when the mode actually changes.
		/// </summary>
		public enum eQuestMode {
			NONE,
			COMPLETED,
			IN_PROGRESS,
		}

		public PlantBarWidget[] plantBarWidgets;
		public RectTransform fruitsFrameTransform;
		/// <summary>
		/// Indexed by the number of farm models minus one, so that count must be between 1 and 4;
		/// with 2 farm models the fruits frame becomes 165 high.
		/// </summary>
		private float[] fruitsFrameHeights = { 90f, 165f, 232f, 300f };
		
		public TextMeshProUGUI moneyLabel;
		public TextMeshProUGUI moneyUnitLabel;
		public TextMeshProUGUI gemsLabel;
		public TextMeshProUGUI moneyEarningsLabel;
		public TextMeshProUGUI moneyEarningsUnitLabel;

		/// <summary>
		/// Update indexes this by farm index, so it needs at least as many entries as there are
		/// farm models.
		/// </summary>
		public TapBonusWidget[] tapBonusWidgets;
		public VerticalLayoutGroup tapBonusesLayout;
		public BirdGiftWidget birdGiftWidget;
		/// <summary>
		/// Entry i is read as booster id (eBoosterId)i, so the array order must follow that enum.
		/// </summary>
		public BoosterBonusWidget[] boosterBonusWidgets;
		/// <summary>
		/// Two widgets per farm: farm i uses index 2i for the crop warning and 2i+1 for the vehicle
		/// warning, so farm 1 uses 2 and 3. OnInAnimationStart wires click handlers by the same
		/// even/odd rule.
		/// </summary>
		public FullWarningWidget[] fullWarningWidgets;
		public VerticalLayoutGroup fullWarningsLayout;
		
		public GameObject videoPowerUpLabel;
		public GameObject timeLeftContainer;
		public TextMeshProUGUI timeLeftLabel;

		/// <summary>
		/// CheckSale fills these from index 0 upward, one per active sale, and hides the rest.
		/// </summary>
		public SaleButtonWidget[] saleButtonWidgets;

		public BasicButton shopButton;
		public BasicButton offerwallButton;
		public GameObject bottomUIWidget;
		public GameObject topButtonsWidget;
		public BasicButton prestigeButton;
		public Animator videoButtonAnimator;
		public BasicButton questButton;
		public ParticleSystem plantsSelectorFx;
		public QuestInfoWidget questInfoWidget;
		public BasicButton googlePlayButton;
		public GameObject boosterInventoryNotificationIcon;
		public BasicButton boosterInventoryButton;

		public ParticleSystem videoRewardParticles;
		
		/// <summary>
		/// While set, the matching label is not refreshed from live values; the Unlock methods
		/// write the current value back.
		/// </summary>
		private bool _lockGems;
		private bool _lockMoney;

		/// <summary>
		/// Looked up on each in-animation and cleared on out-animation; RefreshChallengeButton
		/// reads it to decide whether to show the available-challenges popup.
		/// </summary>
		private QuestGroup _challengesGroup;
		
		[Inject]
		private GameController _gameController;
		
		[Inject]
		private FarmSystem _farmSystem;

		[Inject]
		private MapSystem _mapSystem;

		[Inject]
		private UserController _userController;

		[Inject]
		private ServerTimeController _serverTimeController;

		[Inject]
		private FilteredInputModule _inputModule;

		[Inject(Id = "localplayer")]
		private GameDynamicModel _gameDynamicModel;
		
		//el modelo del usuario local que esta contenido dentro del modelo dinamico del juego
		[Inject(Id = "localplayer")]
		private UserModel _userModel;

		[Inject]
		private IAssetProvider _assetProvider;
		
		[Inject]
		private ColorLibrary _colorLibrary;
		
		[Inject]
		private IAuthenticationSystem _authenticateSystem;

		[Inject]
		private QuestsGroupsWarehouse _questsGroupsWarehouse;

		[Inject]
		private GameStaticModel _gameStaticModel;

		[Inject] 
		private VideoAdSystem _videoAdSystem;

		[Inject]
		private IAnalyticsProvider _analyticsProvider;

		/// <summary>
		/// Starts at NONE so the first refresh always counts as a change.
		/// </summary>
		private eQuestMode _questMode = eQuestMode.NONE;

		/// <summary>
		/// Static, so the colors are read from the library once and shared by every instance. The
		/// flag is set even when _colorLibrary is null, and the colors then keep their default
		/// values.
		/// </summary>
		private static bool _isStaticInitialized = false;
		private static Color _googlePlayButtonConnectedColor;
		private static Color _googlePlayButtonDisconnectedColor;
		
		private static Color _tapBonusWidgetColorGreen;
		private static Color _tapBonusWidgetColorPurple;

		[Inject]
		private CallInBoxClaim.Factory _callInBoxClaimFactory;

		[Inject]
		private CoreInBoxSystem _inBoxSystem;

		/// <summary>
		/// Created lazily on the first in-animation and kept for later openings and for the
		/// offerwall callback.
		/// </summary>
		private Util.InBoxChecker _inboxChecker;
		/// <summary>
		/// Handle returned by SubscribeLocal; OnOutAnimationStart passes it back to
		/// UnSubscribeLocal.
		/// </summary>
		private System.IDisposable _gemsSubscription;
		
		// Methods
		public void EnableUI() {
			// Visibility of the sale and offerwall buttons is recomputed here instead of simply
			// set active, because DisableTopUI hides the offerwall button unconditionally.
			shopButton.gameObject.SetActive(true);
			bottomUIWidget.SetActive(true);
			topButtonsWidget.SetActive(true);

			CheckSale();
			RefreshOfferwallButton();
		}

		public void DisableTopUI() {
			shopButton.gameObject.SetActive(false);
			topButtonsWidget.SetActive(false);
			offerwallButton.gameObject.SetActive(false);
		}

		public void DisableBottomUI() {
			bottomUIWidget.SetActive(false);
		}

		public void LockGems() {
			_lockGems = true;
		}

		public void UnlockGems() {
			_lockGems = false;
			
			// Reads the amount now, because the gem subscription skipped every update while the
			// lock was held.
			int gems = _userController.GetResourceAmount("gems");
			gemsLabel.text = gems.ToDotSeparated("N0");
		}

		public void RefreshOfferwallButton() {
			ConfigurationStaticModel configuration = _gameStaticModel.GetConfiguration();
			// The button shows only when three things hold: the config flag is on, total money
			// earned is strictly above the configured minimum, and the ad system reports an
			// offerwall.
			var isTimeAllowed = _gameController.model.totalMoneyEarned > configuration.min_money_show_offerwall;
			bool show = configuration.show_offerwall && isTimeAllowed && _videoAdSystem.IsOfferwallAvailable();
			offerwallButton.gameObject.SetActive(show);
		}

		public void LockMoney() {
			_lockMoney = true;
		}

		public void UnlockMoney() {
			_lockMoney = false;
			RefreshMoney();
		}

		public void OnInAnimationStart() {
			// Runs once per process, not once per instance.
			if (!_isStaticInitialized) {
				_isStaticInitialized = true;

				//cache to reuse resource
				if (_colorLibrary != null) {
					_googlePlayButtonConnectedColor =
						_colorLibrary.GetAssociatedColor("googlePlayButtonConnected");
					_googlePlayButtonDisconnectedColor =
						_colorLibrary.GetAssociatedColor("googlePlayButtonDisconnected");
					
					_tapBonusWidgetColorGreen = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorGreen");
					_tapBonusWidgetColorPurple = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorPurple");
					
				}
			}

			if (_inboxChecker == null) {
				_inboxChecker = new Util.InBoxChecker(_inBoxSystem, _gameDynamicModel, _menuProvider,
					_callInBoxClaimFactory, _analyticsProvider);
				
			}

			RefreshOfferwallButton();
			
			// Needs the warehouse to contain a group with this id; RefreshChallengeButton reads
			// its quest list.
			_challengesGroup = _questsGroupsWarehouse.Find("CHALLENGES");
			
			// The callback also checks the label, and it skips updates while gems are locked.
			_gemsSubscription = _userController.SubscribeLocal("gems", delegate(int gems) {
				if (!_lockGems && gemsLabel != null) {
					gemsLabel.text = gems.ToDotSeparated("N0");
				}
			});
			
			GetFocus();

			RefreshPlantBarWidgets();

			// The inbox is not refreshed while any tutorial is enabled.
			if (!_gameController.IsSomeTutorialEnabled() && _inboxChecker!= null) {
				_inboxChecker.RefreshInbox();
			}
			
			// All transient widgets start hidden here; the Update call at the end re-shows those
			// whose conditions hold.
			for (int i = 0; i < tapBonusWidgets.Length; i++) {
				TapBonusWidget tapBonusWidget = tapBonusWidgets[i];
				if (!tapBonusWidget) continue;

				tapBonusWidget.ForceHide();

			}

			if (birdGiftWidget != null) birdGiftWidget.Hide();

			for (int i = 0; i < fullWarningWidgets.Length; i++) {
				FullWarningWidget fullWarningWidget = fullWarningWidgets[i];
				if (!fullWarningWidget) continue;

				// Even slots open the crop popup, odd slots the shipping depot popup, following
				// the two-per-farm layout.
				if (i % 2 == 0) {
					fullWarningWidget.SetClickCallback(OnCropFullWarningWidgetClick);
				} else {
					fullWarningWidget.SetClickCallback(OnVehicleFullWarningWidgetClick);
				}

				fullWarningWidget.ForceHide();
			}
			
			CheckSale();

			for (int i = 0; i < boosterBonusWidgets.Length; i++) {
				BoosterBonusWidget boosterBonusWidget = boosterBonusWidgets[i];
				if (!boosterBonusWidget) continue;
				
				boosterBonusWidget.ForceHide();
			}

			RefreshNewQuestButton();
			RefreshBoosterInventoryNotificationIcon();
			
			googlePlayButton.gameObject.SetActive(true);
			RefreshSocialStatus();

			// Called here so the labels and widgets are correct as soon as the menu appears.
			Update();
		}

		public void OnOutAnimationStart() {
			_challengesGroup = null;
			// Pairs with the SubscribeLocal in OnInAnimationStart.
			_userController.UnSubscribeLocal(_gemsSubscription);
			
			// Clears the locks so the next opening starts with live labels.
			_lockMoney = false;
			_lockGems = false;

			plantsSelectorFx.Stop();
			
			LoseFocus();
		}

		public void CheckSale() {
			int saleCount = 0;

			// Sales are shown only outside the tutorial, when the main tutorial was not shown this
			// session, and when online. Otherwise saleCount stays 0 and every sale button is
			// hidden.
			if (!_userModel.isTutorialRunning && !_userModel.wasMainTutorialShownThisSession && !_userModel.isOffline) {
				int now = _serverTimeController.GetServerTimestamp();
				foreach (string id in _gameDynamicModel.Sales) { 
					SaleDynamicModel dynamicModel = _gameDynamicModel.GetSale(id);
					SaleInfoStaticModel model = _gameStaticModel.GetSaleInfo(dynamicModel.id);

					// A sale counts when its static info exists and the server time falls in
					// [start_time, end_time). With start 100 and end 200 it shows at 100 but not
					// at 200. There must be no more active sales than sale buttons.
					if (model != null && now >= dynamicModel.start_time && now < dynamicModel.end_time) {
						SaleButtonWidget button = saleButtonWidgets[saleCount];
						button.SetSaleDynamicModel(dynamicModel);
						button.Show();

						saleCount++;
					}
				}
			}

			// Hides the buttons left over after the active sales took the first saleCount slots.
			for (int i = saleCount; i < saleButtonWidgets.Length; i++) {
				SaleButtonWidget button = saleButtonWidgets[i];
				button.Hide();
			}
		}


		public override void GetFocus() {
			// Camera movement and zoom are switched only when no clickable object is held by the
			// input module and a map controller exists. LoseFocus below applies the same test.
			if (_inputModule.clickableObject == null && _gameController.mapController != null) {
				CameraMovementController cameraMovementController = _gameController.mapController.cameraMovementController;
				cameraMovementController.OnEnable();
				cameraMovementController.cameraZoom.EnableZoom();
			}
		}

		public override void LoseFocus() {
			if (_inputModule.clickableObject == null && _gameController.mapController != null) {
				CameraMovementController cameraMovementController = _gameController.mapController.cameraMovementController;
				cameraMovementController.OnDisable();
				cameraMovementController.cameraZoom.DisableZoom();
			}
		}

		public void RefreshPlantBarWidgets() {
			for (int i = 0; i < plantBarWidgets.Length; i++) {
				PlantBarWidget plantBarWidget = plantBarWidgets[i];
				RadioButton plantButton = plantBarWidget.button;
				// The index given here is what OnPlantButtonClick uses to pick the farm model.
				plantButton.SetIndex(i);
				plantButton.SetRadioButtonCallback(OnPlantButtonClick);

				FarmModel farmModel = _farmSystem.GetModel(i);

				// Bars with no farm model at their index are hidden.
				if (farmModel != null) {
					plantBarWidget.SetFarmModel(farmModel);
					plantBarWidget.Show();
				} else {
					plantBarWidget.Hide();
				}
			}
			
			int totalPlants = _farmSystem.modelManager.models.Count;
			float height = fruitsFrameHeights[totalPlants-1];
			fruitsFrameTransform.sizeDelta = new Vector2(fruitsFrameTransform.sizeDelta.x, height);
		}

		public void SetMoney(double money) {
			string unit;
			// ToLongUnit returns the number text and hands back the unit through the out parameter
			// for the second label.
			moneyLabel.text = money.ToLongUnit(out unit);
			moneyUnitLabel.text = unit;
		}
		
		public void RefreshNewQuestButton() {
			// Resetting to NONE makes the next refresh count as a change, so the quest info or
			// challenge popup is shown again.
			_questMode = eQuestMode.NONE;
			RefreshQuestButton();
		}

		public void RefreshQuestButton() {
			GameModel gameModel = _gameController.model;

			LocalQuestModel questModel = gameModel.currentLocalQuest;
			Quest quest = gameModel.currentQuest;

			// Without both a current local quest and a current quest, the button switches to
			// challenge mode.
			if (questModel == null || quest == null) {
				RefreshChallengeButton();
				return;
			}
			
			// Only the first local goal value is compared against progress; progress equal to the
			// goal already counts as completed.
			double goal = quest.Template.local_goal_values[0];

			if (questModel.progressValue >= goal) {
				bool changed = ShowQuestButtonAsCompleted();
				if (changed && !_userModel.isTutorialRunning) {
					questInfoWidget.ShowInfo(Language.Get("UI_MAIN_MENU_QUEST_DIALOG_COMPLETED", "UI"));
				}
			} else {
				bool changed = ShowQuestButtonAsInProgress();
				if (changed && !_userModel.isTutorialRunning) {
					questInfoWidget.ShowInfo(Language.Get("UI_MAIN_MENU_QUEST_DIALOG_IN_PROGRESS", "UI"));
				}
			}
		}

		private bool ShowQuestButtonAsCompleted() {
			// Returns true only on a transition, and the sprite is loaded only then.
			if (_questMode != eQuestMode.COMPLETED) {
				_questMode = eQuestMode.COMPLETED;
				questButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_completed_mission");
				return true;
			}

			return false;
		}

		private bool ShowQuestButtonAsInProgress() {
			if (_questMode != eQuestMode.IN_PROGRESS) {
				_questMode = eQuestMode.IN_PROGRESS;
				questButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_new_mission");
				return true;
			}

			return false;
		}

		private void RefreshChallengeButton() {
			// Any current local challenge puts the button in completed mode. The popup then shows
			// the tier of the first enumerated entry; the initial 1 is always overwritten because
			// the count is above zero.
			if (_gameController.model.currentLocalChallenges.Count > 0) {
				bool changed = ShowQuestButtonAsCompleted();
				if (changed && !_userModel.isTutorialRunning) {
					var challengeNotificationPopup = 
						_menuProvider.GetMenuNow<ChallengeNotificationMenu>("ChallengeNotificationMenu");
					int tier = 1;
					foreach (var kvp in _gameController.model.currentLocalChallenges) {
						tier = kvp.Value.tier;
						break;
					}
					challengeNotificationPopup.ShowAsCompleted(tier);
				}
			} else {
				bool changed = ShowQuestButtonAsInProgress();
				// The available-challenges popup appears only if the challenges group has quests.
				// That group is set in OnInAnimationStart.
				if (changed && !_userModel.isTutorialRunning && _challengesGroup.Data.quests.Length > 0) {
					var challengeNotificationPopup = 
						_menuProvider.GetMenuNow<ChallengeNotificationMenu>("ChallengeNotificationMenu");
					challengeNotificationPopup.ShowAsAvailable();
				}
			}

		}

		private void RefreshMoney() {
			GameModel gameModel = _gameController.model;

			SetMoney(gameModel.currentMoney);
		}

		private void Update() {
			// Nothing is refreshed while the game controller is disabled.
			if (!_gameController.isEnabled) return;
			
			GameModel gameModel = _gameController.model;
			
			if (!_lockMoney) {
				RefreshMoney();
			}
			
			string unit;
			moneyEarningsLabel.text = gameModel.moneyEarnings.ToPerSecondUnit(out unit);
			moneyEarningsUnitLabel.text = unit;


			// Plant bars, tap bonus widgets and warning pairs are all indexed by the farm's
			// position in the model list.
			for (int i = 0; i < _farmSystem.modelManager.models.Count; i++) {
				FarmModel farmModel = _farmSystem.modelManager.models[i];
				TapBonusWidget tapBonusWidget = tapBonusWidgets[i];
				PlantBarWidget plantBarWidget = plantBarWidgets[i];

				plantBarWidget.plantsLabel.text = farmModel.plants.ToDotSeparated("N0");

				int maxFruitLevels = farmModel.staticModel.fruit_values.Length;
				
				// Next levels are clamped to the last fruit index. With 5 fruit values and
				// fruitLevelDiscovered 4, the result is min(5, 4) = 4, so at the top level the
				// last price keeps being compared.
				int discoveredLevel = Mathf.Min(farmModel.fruitLevelDiscovered + 1, maxFruitLevels - 1);

				int evolutionLevel = Mathf.Min(farmModel.dynamicModel.level + 1, maxFruitLevels - 1);
				
				double discoverPrice = farmModel.staticModel.discover_prices[discoveredLevel];
				double evolutionPrice = farmModel.staticModel.evolve_prices[evolutionLevel];

				// The comparison is strict: the effect shows only when money is above the discover
				// or evolve price, not equal to it.
				if (discoverPrice < gameModel.currentMoney || evolutionPrice < gameModel.currentMoney) {
					plantBarWidget.ShowEvolutionFx();
				} else {
					plantBarWidget.HideEvolutionFx();
				}

				// A multiplier of 1.5 shows as "x1.50".
				tapBonusWidget.tapBonusLabel.text = "x" + farmModel.tapValueMultiplier.ToString("0.00");

				float resistancePercentage = farmModel.GetResistancePercentage();
				tapBonusWidget.resistanceBar.value = resistancePercentage;

				int timestamp = _serverTimeController.GetServerTimestamp();
				int boosterEndTimestamp =
					_gameController.model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.ULTRA_CAT);
				
				// The bar turns purple for every farm while the ULTRA_CAT booster's end time is
				// still ahead of the server time.
				if (boosterEndTimestamp > timestamp) {
					tapBonusWidget.fillBar.color = _tapBonusWidgetColorPurple;
				} else {
					tapBonusWidget.fillBar.color = _tapBonusWidgetColorGreen;
				}
				
				// Shown when resistance is below 1 or the tap multiplier is above 1.
				if (resistancePercentage < 1 || farmModel.tapValueMultiplier > 1) {
					tapBonusWidget.Show();
				} else {
					tapBonusWidget.Hide();
				}

				FullWarningWidget cropWarningWidget = fullWarningWidgets[i * 2];
				if (farmModel.cropWarningMode == FarmModel.eWarningMode.ENABLED) {
					cropWarningWidget.Show();
				} else {
					cropWarningWidget.Hide();
				}
				
				FullWarningWidget vehicleWarningWidget = fullWarningWidgets[i * 2 + 1];
				if (farmModel.vehicleWarningMode == FarmModel.eWarningMode.ENABLED) {
					vehicleWarningWidget.Show();
				} else {
					vehicleWarningWidget.Hide();
				}
			}

			int finishVideoPowerUpTimestamp = _gameController.model.finishVideoPowerUpTimestamp;
			int serverTimestamp = _serverTimeController.GetServerTimestamp();

			// Clamped at 0. While time remains, the countdown replaces the power-up label and the
			// video button animation stops. Otherwise the animation plays only when online.
			int timeLeft = Mathf.Max(finishVideoPowerUpTimestamp - serverTimestamp, 0);
			
			if (timeLeft > 0) {
				videoPowerUpLabel.SetActive(false);
				timeLeftContainer.SetActive(true);
				timeLeftLabel.text = timeLeft.ToShortReadableTime();
				
				videoButtonAnimator.SetBool("Play", false);
			} else {
				videoPowerUpLabel.SetActive(true);
				timeLeftContainer.SetActive(false);

				if (_userModel.isOffline) {
					videoButtonAnimator.SetBool("Play", false);
				} else {
					videoButtonAnimator.SetBool("Play", true);					
				}

			}

			int now = _serverTimeController.GetServerTimestamp();
			ConfigurationStaticModel configuration = _gameStaticModel.GetConfiguration();
			// The next video reward is available once now reaches video_reward_time plus
			// video_wait_time. For example, 1000 + 300 gives particles from 1300 on.
			int nextVideoTime = (_userModel.video_reward_time + configuration.video_wait_time);
			if (now >= nextVideoTime) {
				// Play is called only when not already playing, so repeated calls do not restart
				// the particles.
				if (!videoRewardParticles.isPlaying) {
					videoRewardParticles.Play();
				}
			} else {
				videoRewardParticles.Stop();
			}
			
			for (int i = 0; i < boosterBonusWidgets.Length; i++) {
				BoosterBonusWidget boosterBonusWidget = boosterBonusWidgets[i];
				BoosterStaticModel.eBoosterId boosterId = (BoosterStaticModel.eBoosterId)i;
				
				int boosterEndTimestamp = gameModel.GetBoosterEndTimestamp(boosterId);

				// An end time of 0 or less means no timestamp for that booster, and the widget is
				// hidden. Otherwise it shows with a countdown, using the server time read earlier
				// in this call, until the time runs out.
				if (boosterEndTimestamp > 0) {

					int boosterTimeLeft = boosterEndTimestamp - serverTimestamp;

					if (boosterTimeLeft > 0) {
						boosterBonusWidget.timeLeftLabel.text = boosterTimeLeft.ToCronometer();
						boosterBonusWidget.Show();
					} else {
						boosterBonusWidget.Hide();
					}
					
				} else {
					boosterBonusWidget.Hide();
				}
			}
		}

		public void OnOfferwallButtonClick() {
			// The close callback refreshes the inbox. When ShowOfferwall returns false, an
			// accept-only notice is shown instead.
			bool success = _videoAdSystem.ShowOfferwall(null, delegate {
				if (_inboxChecker != null) {
					_inboxChecker.RefreshInbox();
				}
			});
			if (!success) {
				var confirmationPopup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
				confirmationPopup.SetAcceptButtonCallback(null);
				confirmationPopup.SetDescriptionText(Language.Get("UI_NO_OFFERWALL_AVAILABLE", "UI"));
				confirmationPopup.SetAcceptButtonText(Language.Get("UI_ACCEPT_BUTTON", "UI"));
				confirmationPopup.SetCancelAsNativeBackButton();
				confirmationPopup.Show();
			}
		}

		public void OnShopButtonClick() {
			var shopPopup = _menuProvider.GetMenuNow<ShopPopup>("ShopPopup");
			shopPopup.Show();
		}

		public void OnSettingsButtonClick() {
			var settingsPopup = _menuProvider.GetMenuNow<SettingsPopup>("SettingsPopup");
			settingsPopup.Show();
		}

		public void OnPrestigeButtonClick() {
			var prestigePopup = _menuProvider.GetMenuNow<PrestigePopup>("PrestigePopup");
			prestigePopup.Show();
		}
		
		public void OnQuestButtonClick() {
			// Uses the same quest-or-challenge choice as RefreshQuestButton.
			if (_gameController.model.currentLocalQuest != null) {
				var defaultQuestPopup = _menuProvider.GetMenuNow<QuestPopup>("QuestPopup");
				defaultQuestPopup.Show();	
			} else {
				var challengesPopup = _menuProvider.GetMenuNow<ChallengesPopup>("ChallengesPopup");
				challengesPopup.Show();
			}
		}
		
		public void OnVideoButtonClick() {
			var multiplyEarningsPopup = _menuProvider.GetMenuNow<MultiplyEarningsPopup>("MultiplyEarningsPopup");
			multiplyEarningsPopup.Show();
		}

		public void OnPremiumResearchButtonClick() {
			var premiumResearchPopup = _menuProvider.GetMenuNow<PremiumResearchPopup>("PremiumResearchPopup");
			premiumResearchPopup.Show();
		}

		public void OnResearchButtonClick() {
			var researchPopup = _menuProvider.GetMenuNow<ResearchPopup>("ResearchPopup");
			researchPopup.SetFarmModel(null);
			researchPopup.Show();
		}

		private void OnCropFullWarningWidgetClick(FullWarningWidget fullWarningWidget) {
			// The widget's typeIndex selects the farm whose crop or shipping popup opens.
			FarmModel farmModel = _farmSystem.GetModel(fullWarningWidget.typeIndex);
					
			var cropPopup = _menuProvider.GetMenuNow<CropPopup>("CropPopup");
			cropPopup.SetFarmModel(farmModel);
			cropPopup.Show();
		}

		private void OnVehicleFullWarningWidgetClick(FullWarningWidget fullWarningWidget) {
			FarmModel farmModel = _farmSystem.GetModel(fullWarningWidget.typeIndex);
					
			var shippingDepotPopup = _menuProvider.GetMenuNow<ShippingDepotPopup>("ShippingDepotPopup");
			shippingDepotPopup.SetFarmModel(farmModel);
			shippingDepotPopup.Show();
		}

		public void OnPlantButtonClick(RadioButton plantButton) {
			var evolutionPopup = _menuProvider.GetMenuNow<EvolutionPopup>("EvolutionPopup");
			FarmModel farmModel = _farmSystem.GetModel(plantButton.index);
			evolutionPopup.SetFarmModel(farmModel);
			evolutionPopup.Show();
		}
		
		public void OnBoosterInventoryButtonClick() {
			var boosterInventoryPopup = 
				_menuProvider.GetMenuNow<BoosterInventoryPopup>("BoosterInventoryPopup");
			boosterInventoryPopup.Show();
		}
		
		public void OnGooglePlayButtonClick() {
			// On a successful sign-in the button color is refreshed and achievements are shown; on
			// failure the error is only logged. The refresh at the end runs on either path.
			if (!_authenticateSystem.IsAuthenticated()) {
				_authenticateSystem.Authenticate(info => {
					RefreshSocialStatus();
					ShowBadges(info);
				}, error => {
					Debug.LogError("OnGooglePlayButtonClick Authenticate fail: " + error);
					});
			} else {
				ShowBadges(string.Empty);
			}

			RefreshSocialStatus();
		}

		private void ShowBadges(string info) {
			Debug.Log("antes de mostrar achievements. User autenticado? "+_authenticateSystem.IsAuthenticated());
			// After the achievements UI reports back, the current authentication state is stored
			// under "HasBeenAuthenticated" and the button color is updated.
			PlayGamesPlatform.Instance.ShowAchievementsUI(delegate(UIStatus status) {
				if (_authenticateSystem.IsAuthenticated()) {
					PlayerPrefsX.SetBool("HasBeenAuthenticated", true);
				} else {
					PlayerPrefsX.SetBool("HasBeenAuthenticated", false);
				}
				Debug.Log("despues de mostrar achievements. User autenticado? "+_authenticateSystem.IsAuthenticated());
				RefreshSocialStatus();
			});
		}

		public void RefreshSocialStatus() {
			if (_authenticateSystem.IsAuthenticated()) {
				// Uses the colors cached on the first in-animation; before that they hold their
				// default values.
				googlePlayButton.icon.color = _googlePlayButtonConnectedColor;
			} else {
				googlePlayButton.icon.color = _googlePlayButtonDisconnectedColor;
			}
		}

		public void RefreshBoosterInventoryNotificationIcon() {
			// The icon is visible whenever the dynamic model holds any items.
			if (_gameDynamicModel.items.Count > 0) {
				boosterInventoryNotificationIcon.SetActive(true);
			} else {
				boosterInventoryNotificationIcon.SetActive(false);
			}
		}
	}
}
