/*
 * Shows one local challenge as a scroller cell: its name, rank emblem, one goal row per fruit with
 * a progress bar, the reward, and a claim button that is active only when the challenge is
 * finished. The owner calls SetQuestGroup, SetQuestModel and SetClaimCallback, then Show, which
 * loads the shared colours once and calls Refresh. Refresh draws the reward, the button state and
 * the fruit rows, and RefreshProgress can be called again later to update the bars. A claim locks
 * the matching counter on the main menu, asks the quests system to claim, and on success applies
 * the local reward, starts the next challenge and calls the callback.
 */
using zaltanix.coreserver.calls.quests;
using zaltanix.core.global;
using zaltanix.coreserver.global;
using zaltanix.corebase.global;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.CoreBase.Scenes;
using Zaltanix.Frameworks.CoreServerSystems;
using Zaltanix.Frameworks.CoreTime;
using Zaltanix.Frameworks.Systems;
using Zaltanix.Core.Game.Base.Contexts;
using Zaltanix.Core.Game.Base.DbLoaders;
using System.Collections.Generic;
using FuncesServer.Global;
using zaltanix.idlecats;
using UnityEngine;
using eSchema = zaltanix.RankedChallengeTournaments.DBLoader.eSchema;
using zaltanix.core.DBLoader;
using Zaltanix.Core.Game.Base.Ecs.Components;
using Zaltanix.Core.Game.Base.Model;
using Zaltanix.Core.Game.Base.Model.Templates;
using Zaltanix.Core.Game.Base.Systems.Factories;
using UnityEngine.UI;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.ui;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using FuncesServer.DbLoaders;
using zaltanix.idlecatsserver.global;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;

namespace zaltanix.idlecats
{
	/// <summary>
	/// Rows may be reused for other quests, so OnDisable clears the quest data and Show must be
	/// preceded by new setter calls.
	/// </summary>
	public class ChallengeWidget : MonoBehaviour, IEnhancedScrollerCellView
	{
		public TextMeshProUGUI nameLabel;
		public TextMeshProUGUI descriptionLabel;
		public Image rankIcon;
		public ChallengeFruitWidget[] challengeFruitWidgets;
		public Image rewardFrame;
		public Image rewardIcon;
		public TextMeshProUGUI rewardLabel;
		public BasicButton claimButton;
		public BasicButton disabledClaimButton;
		/// <summary>
		/// These fields are filled by Zenject injection and are read from Show onward.
		/// </summary>
		[Inject]
		private ColorLibrary _colorLibrary;
		[Inject]
		private IAssetProvider _assetProvider;
		[Inject]
		private MenuProvider _menuProvider;
		[Inject]
		private QuestsSystem _questsSystem;
		[Inject]
		private GameController _gameController;
		[Inject]
		private GameStaticModel _gameStaticModel;
		[Inject]
		private FarmSystem _farmSystem;
		[Inject]
		private zaltanix.corebase.user.UserController _userController;
		[Inject]
		private MusicSystem _musicSystem;
		/// <summary>
		/// These colours are static and shared by every widget, and the first Show of any widget
		/// loads them.
		/// </summary>
		private static Color _rewardFrameInProgressColor;
		private static Color _rewardFrameCompletedColor;
		private static bool _isStaticInitialized;
		/// <summary>
		/// RefreshReward sets this field; the claim lock and unlock read it.
		/// </summary>
		private eRewardType _rewardType;
		/// <summary>
		/// This flag blocks repeated clicks and tells OnDisable that a locked counter must be
		/// released.
		/// </summary>
		private bool _isClaiming;
		private MainMenu _mainMenu;
		/// <summary>
		/// NONE makes RefreshProgress reapply the frame colour and the buttons; COMPLETED makes
		/// later RefreshProgress calls do nothing.
		/// </summary>
		private eButtonState _buttonState;
		private OnClaimChallenge _claimCallback;

		public string cellIdentifier
		{
			// The identifier is always "CHALLENGE", and the setter ignores any value.
			get { return "CHALLENGE"; }
			set { }
		}

		public int cellIndex { get; set; }
		public int dataIndex { get; set; }
		public bool active { get; set; }
		public bool isInjected { get; set; }
		public QuestGroup questGroup { get; private set; }
		public QuestStaticModel questStaticModel { get; private set; }
		public Quest questModel { get; private set; }

		public void SetQuestGroup(QuestGroup newQuestGroup)
		{
			questGroup = newQuestGroup;
		}

		public void SetQuestModel(Quest newQuestModel)
		{
			questModel = newQuestModel;
			// The template is taken from the quest, so this must run before Show or Refresh, which
			// read the template.
			questStaticModel = questModel.Template;
		}

		public void SetClaimCallback(OnClaimChallenge newClaimCallback)
		{
			_claimCallback = newClaimCallback;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			// The colour library is injected per instance, so the static colours cannot be loaded
			// until the first instance is shown.
			if (!_isStaticInitialized)
			{
				_isStaticInitialized = true;
				_rewardFrameInProgressColor = _colorLibrary.GetAssociatedColor("challengeWidgetRewardFrameInProgress");
				_rewardFrameCompletedColor = _colorLibrary.GetAssociatedColor("challengeWidgetRewardFrameCompleted");
			}
			_isClaiming = false;
			// The main menu is stored so a claim can lock and unlock its gem or money display.
			_mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
			Refresh();
		}

		private void RefreshReward()
		{
			//Empezar por si es gemas o semillas arcanas
			bool hasShown = false;
			// A server reward applies only when its first entry is something other than "none";
			// otherwise the local reward below is shown.
			if (questStaticModel.reward_resource.Length > 0)
			{
				string resource = questStaticModel.reward_resource[0];
				if (resource != "none")
				{
					hasShown = true;
					int amount = questStaticModel.reward_amount[0];

					if (resource == "gems")
					{
						rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gem");
					}
					else if (resource == "ancient_seeds")
					{
						rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_ancient_seed");
					}

					rewardLabel.text = amount.ToDotSeparated();
					// Gems and ancient seeds both record GEMS, so a claim locks the gem display in
					// either case.
					_rewardType = eRewardType.GEMS;
				}
			}

			if (!hasShown)
			{
				string type = questStaticModel.local_reward_resource;
				double reward = questStaticModel.local_reward_amount;

				// Any local type other than "gold" is shown as infinity seeds.
				if (type == "gold")
				{
					rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gold");
					string unit;
					// The unit comes back separately and is appended after a space only when it is
					// not empty.
					string number = reward.ToLongNoDecimalsUnit(out unit);
					if (!string.IsNullOrEmpty(unit))
					{
						number = number + " " + unit;
					}
					rewardLabel.text = number;
					_rewardType = eRewardType.GOLD;
				}
				else
				{
					rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_infinity_seed");
					rewardLabel.text = reward.ToDotSeparated();
					_rewardType = eRewardType.INFINITY_SEEDS;
				}
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// If the widget is disabled while a claim is pending, the locked counter is released here,
		/// because the widget is no longer the place that releases it.
		/// </summary>
		private void OnDisable()
		{
			if (_isClaiming)
			{
				UnlockResources();
				_isClaiming = false;
			}
			// The quest and callback are cleared, so a pending success handler works from the
			// values it captured at the click.
			questGroup = null;
			questModel = null;
			questStaticModel = null;
			_mainMenu = null;
			_claimCallback = null;
		}

		public void Refresh()
		{
			nameLabel.text = Language.Get(questStaticModel.id, "CHALLENGES");
			descriptionLabel.text = Language.Get(questStaticModel.id + "_DESC", "CHALLENGES");
			rankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_emblem_" + questStaticModel.group_tier);

			//Ocultar todos los challengeFruits
			for (int i = questStaticModel.local_goal_values.Length / 2; i < challengeFruitWidgets.Length; ++i)
			{
				// The hiding loop starts at the first unused widget: six goal values fill widgets
				// 0 to 2, so every widget from 3 onward is hidden.
				ChallengeFruitWidget challengeFruitWidget = challengeFruitWidgets[i];
				challengeFruitWidget.Hide();
			}

			RefreshReward();

			// Resetting the state makes RefreshProgress repaint the frame and buttons even if the
			// state did not change.
			_buttonState = eButtonState.NONE;
			RefreshProgress();

			// The goal values come in pairs of evolution level and required plants, and pair i/2
			// belongs to the farm with type index i/2.
			for (int i = 0; i < questStaticModel.local_goal_values.Length; i += 2)
			{
				int index = i / 2;
				ChallengeFruitWidget challengeFruitWidget = challengeFruitWidgets[index];
				int evolutionLevel = (int)questStaticModel.local_goal_values[i];
				double requiredPlants = questStaticModel.local_goal_values[i + 1];

				FarmStaticModel farmStaticModel = _gameStaticModel.GetFarmByTypeIndex(index);
				string fruitIconId = farmStaticModel.icon + "_evolution_" + evolutionLevel;
				challengeFruitWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(fruitIconId);

				string fruitNameId = "FRUIT_" + index + "_" + evolutionLevel;
				challengeFruitWidget.nameLabel.text = Language.Get(fruitNameId, "FRUITS");

				challengeFruitWidget.plantsLabel.text = requiredPlants.ToDotSeparated();
				challengeFruitWidget.Show();

				// For a finished challenge, every row shows a full bar, whatever the farms hold
				// now.
				if(_buttonState == eButtonState.COMPLETED)
				{
					challengeFruitWidget.SetAsEnabled();
					challengeFruitWidget.progressBar.value = 1;
				}
				else
				{
					FarmModel farmModel = _farmSystem.GetModel(index);
					//Comprobar si bien el progress bar
					if (farmModel != null && farmModel.dynamicModel.level == evolutionLevel)
					{
						challengeFruitWidget.SetAsEnabled();
						// For example, 150 plants against 300 required sets the bar to 0.5.
						double percentage = farmModel.dynamicModel.plants / requiredPlants;
						challengeFruitWidget.progressBar.value = (float)percentage;
					}
					else
					{
						challengeFruitWidget.SetAsDisabled();
						challengeFruitWidget.progressBar.value = 0;
					}
				}
			}
		}

		/// <summary>
		/// The challenge counts as finished when the game model's current challenge for this group
		/// has this quest's id.
		/// </summary>
		public void RefreshProgress()
		{
			if (_buttonState == eButtonState.COMPLETED)
				return;

			Dictionary<int, LocalQuestModel> currentChallenges = _gameController.model.currentLocalChallenges;
			if (currentChallenges.ContainsKey(questStaticModel.group_id) && currentChallenges[questStaticModel.group_id].id == questModel.Id)
			{
				if (_buttonState != eButtonState.COMPLETED)
				{
					_buttonState = eButtonState.COMPLETED;

					rewardFrame.color = _rewardFrameCompletedColor;
					claimButton.gameObject.SetActive(true);
					disabledClaimButton.gameObject.SetActive(false);
					BasicRefreshProgress();
				}
			}
			else
			{
				if (_buttonState != eButtonState.IN_PROGRESS)
				{
					_buttonState = eButtonState.IN_PROGRESS;

					rewardFrame.color = _rewardFrameInProgressColor;
					claimButton.gameObject.SetActive(false);
					disabledClaimButton.gameObject.SetActive(true);
				}
				// While in progress, the bars are updated on every call, and the buttons are
				// changed only when the state changes.
				BasicRefreshProgress();
			}
		}

		/// <summary>
		/// This updates only rows already marked enabled by Refresh. During Refresh it runs before
		/// the rows are set, and the row loop then sets every shown bar again.
		/// </summary>
		private void BasicRefreshProgress()
		{
			for (int i = 0; i < questStaticModel.local_goal_values.Length; i += 2)
			{
				int index = i / 2;
				ChallengeFruitWidget challengeFruitWidget = challengeFruitWidgets[index];
				if (!challengeFruitWidget.isShownAsEnabled)
					continue;

				double requiredPlants = questStaticModel.local_goal_values[i + 1];

				FarmModel farmModel = _farmSystem.GetModel(index);
				double percentage = farmModel.dynamicModel.plants / requiredPlants;
				challengeFruitWidget.progressBar.value = (float)percentage;
			}
		}

		/// <summary>
		/// The matching main menu counter is locked before the request and unlocked by
		/// OnClaimedFail or OnDisable, or left to the success path.
		/// </summary>
		public void OnClaimButtonClick()
		{
			if (_isClaiming)
				return;

			_isClaiming = true;
			if (_rewardType == eRewardType.GEMS)
				_mainMenu.LockGems();
			else if (_rewardType == eRewardType.GOLD)
				_mainMenu.LockMoney();

			// The template and menu are captured here so the success path still has them if
			// OnDisable clears the fields first.
			QuestStaticModel claimedModel = questStaticModel;
			MainMenu mainMenu = _mainMenu;
			_questsSystem.Claim(questGroup, questModel, call => OnClaimedOk(call, claimedModel, mainMenu), OnClaimedFail);
		}

		// The claimed quest and menu are kept from the click: the widget may be disabled, and cleared, before the answer.
		private void OnClaimedOk(CallQuestsClaim call, QuestStaticModel questStaticModel, MainMenu mainMenu)
		{
			_isClaiming = false;

			//Eliminar del model los currentLocalChallenges
			_gameController.model.currentLocalChallenges.Remove(questStaticModel.group_id);

			//Mostrar el recurso que se ha ganado
			bool hasShown = false;
			// Only the gold and infinity seed rewards are added to the game model here; gems and
			// ancient seeds are only animated.
			if (questStaticModel.reward_resource.Length > 0)
			{
				string resource = questStaticModel.reward_resource[0];
				if (resource == "gems")
				{
					hasShown = true;
					FlyingResourceWidget flyingGem = WidgetPool.instance.getObject("FlyingGemsWidget").GetComponent<FlyingResourceWidget>();
					flyingGem.Init(transform.position);
				}
				else if (resource == "ancient_seeds")
				{
					hasShown = true;
					int rewardAmount = questStaticModel.reward_amount[0];
					int totalAmount = _userController.GetResourceAmount("ancient_seeds");
					//Forzar a la cantidad anterior, para que la animacion parta de ella
					totalAmount -= rewardAmount;
					_gameController.ShowArcaneLoading(rewardAmount, totalAmount);
				}
			}

			if (!hasShown)
			{
				string type = questStaticModel.local_reward_resource;
				double reward = questStaticModel.local_reward_amount;

				GameModel gameModel = _gameController.model;
				if (type == "gold")
				{
					gameModel.currentMoney += reward;
					FlyingResourceWidget flyingGold = WidgetPool.instance.getObject("FlyingGoldWidget").GetComponent<FlyingResourceWidget>();
					flyingGold.Init(transform.position);
				}
				else
				{
					gameModel.infinitySeeds += reward;
					UIPooledParticle flyingInfinity = WidgetPool.instance.getObject("FX_SpawnInfinity").GetComponent<UIPooledParticle>();
					flyingInfinity.transform.position = transform.position;
					flyingInfinity.effect.Play();
					_musicSystem.PlayUISound("ui_win_resource");
				}
			}

			// The next challenge is set only after the old entry has been removed and the reward
			// applied.
			_gameController.SetNewChallenge();

			//Hacer refresh al boton de abrir nueva quest
			mainMenu.RefreshNewQuestButton();

			// The callback is null if the widget was disabled before the answer came.
			if (_claimCallback != null)
				_claimCallback();
		}

		/// <summary>
		/// A failed claim lets the button be pressed again and releases the locked counter.
		/// </summary>
		private void OnClaimedFail(CallQuestsClaim call)
		{
			_isClaiming = false;
			UnlockResources();
		}

		private void UnlockResources()
		{
			// The main menu is null after OnDisable, so nothing is unlocked then.
			if (_mainMenu == null)
				return;

			if (_rewardType == eRewardType.GEMS)
				_mainMenu.UnlockGems();
			else if (_rewardType == eRewardType.GOLD)
				_mainMenu.UnlockMoney();
		}

		/// <summary>
		/// The scroller interface requires this method; the content is drawn by Refresh instead.
		/// </summary>
		public void RefreshCellView()
		{
		}

		/// <summary>
		/// The owner supplies this delegate, and it is called once after a successful claim.
		/// </summary>
		public delegate void OnClaimChallenge();

		public enum eButtonState
		{
			NONE,
			IN_PROGRESS,
			COMPLETED
		}

		public enum eRewardType
		{
			GOLD,
			GEMS,
			INFINITY_SEEDS
		}
	}
}
