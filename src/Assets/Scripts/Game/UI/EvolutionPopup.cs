/*
 * Popup for browsing a farm's fruit evolution levels one page at a time, discovering unseen fruits
 * and evolving the farm to a higher one, with tabs to switch farms. SetFarmModel must be called
 * before the in-animation. Refresh then picks the starting page, and RefreshFruit draws it and
 * caches its prices and state. Update watches that cached state each frame and redraws when the
 * player's money reaches a price. Discovering only records the fruit as seen, while evolving sets
 * the farm level, resets the farm, updates quests, saves, and hands over to the evolution loading
 * screen.
 */
using Zaltanix.Core.Game.Utils;
using zaltanix.corebase.user;
using zaltanix.coreserver.eventcontrol;

namespace zaltanix.idlecats
{
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using Zenject;
	using Zaltanix.Core.Game.AssetsProviders;
	using zaltanix.ui;

	public class EvolutionPopup : IdleCatsBasicPopup
	{
		public Image topFrame;
		public HorizontalLayoutGroup tabsLayout;
		public TabButton largeTabButton;
		public TabButton[] smallTabButtons;

		public Image fruitIcon;
		public TextMeshProUGUI fruitNameLabel;
		public TextMeshProUGUI fruitValueLabel;
		public TextMeshProUGUI fruitDescriptionLabel;

		public Image[] pageIcons;
		public HorizontalLayoutGroup paginationLayout;

		public TextMeshProUGUI bottomTitle;
		public BasicButton evolveButton;
		public TextMeshProUGUI evolveButtonTitle;
		public BasicButton disabledEvolveButton;
		public TextMeshProUGUI disabledEvolveButtonTitle;

		public ParticleSystem discoverFx;

		[Inject]
		private GameController _gameController;
		
		[Inject]
		private ColorLibrary _colorLibrary;

		[Inject]
		private FarmSystem _farmSystem;

		[Inject]
		private IAssetProvider _assetProvider;

		[Inject]
		private MapSystem _mapSystem;

		[Inject]
		private SaveSystem _saveSystem;
		
		[Inject(Id = "localplayer")]
		private UserModel _userModel;

		[Inject]
		private MusicSystem _musicSystem;

		[Inject]
		private MenuProvider _menuProvider;

		/// <summary>
		/// These static colors are read from the color library by the first instance to animate in
		/// and are then shared by all instances.
		/// </summary>
		private static Color _evolutionPageSelectedColor;
		private static Color _evolutionPageDeselectedColor;
		private static Color _evolutionValueDefaultColor;
		private static Color _evolutionValueDiscoverColor;

		private static bool _isStaticInitialized;

		private FarmModel _farmModel;
		private int _currentFruitIndex;

		/// <summary>
		/// The prices, discovered flag and button state describe the page last drawn by
		/// RefreshFruit; Update and OnEvolveButtonClick read them.
		/// </summary>
		private double _discoverPrice;
		private double _evolvePrice;
		private bool _isDiscovered;
		private bool _isButtonEnabled;

		public void SetFarmModel (FarmModel newFarmModel)
		{
			this._farmModel = newFarmModel;
		}

		public void OnInAnimationStart ()
		{
			if (!_isStaticInitialized)
			{
				_evolutionPageSelectedColor = _colorLibrary.GetAssociatedColor("evolutionPageSelected");
				_evolutionPageDeselectedColor = _colorLibrary.GetAssociatedColor("evolutionPageDeselected");
				_evolutionValueDefaultColor = _colorLibrary.GetAssociatedColor("evolutionValueDefault");
				_evolutionValueDiscoverColor = _colorLibrary.GetAssociatedColor("evolutionValueDiscover");
				_isStaticInitialized = true;
			}

			this.Refresh();
			
			// One farm sits in the large tab, so small tabs from index Count - 1 on are unused and
			// are hidden.
			for (int i = _farmSystem.modelManager.models.Count - 1; i < smallTabButtons.Length; i++)
			{
				TabButton tabButton = smallTabButtons[i];
				tabButton.Hide();
			}
		}

		private void Refresh ()
		{
			this.largeTabButton.SetFarmModel(_farmModel);
			this.largeTabButton.SetIndex(_farmModel.staticModel.type_index);
			this.largeTabButton.Show();
			// Using the farm type as the sibling index keeps the large tab in farm-type order
			// among the tabs.
			this.largeTabButton.transform.SetSiblingIndex(_farmModel.staticModel.type_index);
			this.topFrame.color = largeTabButton.frame.color;

			int smallIndex = 0;
			for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
			{
				FarmModel fm = _farmSystem.modelManager.models[i];

				if (fm.id != _farmModel.id)
				{
					TabButton tabButton = smallTabButtons[smallIndex];
					tabButton.SetRadioButtonCallback(this.OnTabButtonClick);
					tabButton.SetFarmModel(fm);
					tabButton.SetIndex(fm.staticModel.type_index);
					tabButton.Show();
					smallIndex++;
				}
			}

			// Shows one page dot per fruit level, so pageIcons must have at least as many entries
			// as fruit_values.
			int fruitCount = _farmModel.staticModel.fruit_values.Length;
			for (int i = 0; i < fruitCount; i++)
			{
				Image pageIcon = pageIcons[i];
				pageIcon.gameObject.SetActive(true);
			}
			for (int i = fruitCount; i < pageIcons.Length; i++)
			{
				Image pageIcon = pageIcons[i];
				pageIcon.gameObject.SetActive(false);
			}

			// During the tutorial, the second fruit page is always shown first.
			if (_userModel.isTutorialRunning)
			{
				_currentFruitIndex = 1;
			}
			else
			{
				// Otherwise the popup starts at the level after the current one, capped at the
				// last fruit. For example, a farm at level 4 with five fruits stays on page 4.
				_currentFruitIndex = Mathf.Min(_farmModel.dynamicModel.level + 1, fruitCount - 1);

				//show higher discovered fruit if has enough money for it
				var discoveredFruitId = _farmModel.fruitLevelDiscovered;
				var money = _gameController.model.currentMoney;
				// Scans from the top down to the first page above the start that the player can
				// act on. That is either an undiscovered fruit they can afford to discover or a
				// discovered one they can afford to evolve to. For example, with five fruits, a
				// start of 2, fruitLevelDiscovered 3, and money that covers evolve_prices[3] but
				// not discover_prices[4], page 3 is chosen.
				for(int i = _farmModel.staticModel.fruit_values.Length-1; i>_currentFruitIndex; i--)
				{
					double evolvePrice = _farmModel.staticModel.evolve_prices[i];
					double discoverPrice = _farmModel.staticModel.discover_prices[i];

					//discover new fruit
					if (discoveredFruitId < i && money >= discoverPrice)
					{
						_currentFruitIndex = i;
						break;
					}
					// go to discovered upper fruit
					else if (discoveredFruitId >= i && money >= evolvePrice)
					{
						_currentFruitIndex = i;
						break;
					}
				}
			}

			this.RefreshFruit();
		}

		private void Update ()
		{
			if (_farmModel == null) return;

			var currentMoney = _gameController.model.currentMoney;
			// This is parsed as (!_isDiscovered && money >= _discoverPrice) || (_isDiscovered &&
			// !_isButtonEnabled && money >= _evolvePrice). The page is therefore redrawn when
			// money reaches the price shown on it.
			if (!_isDiscovered && currentMoney >= _discoverPrice || _isDiscovered && !_isButtonEnabled && currentMoney >= _evolvePrice)
			{
				this.RefreshFruit();
			}
		}

		private void RefreshFruit ()
		{
			int currentLevel = _farmModel.dynamicModel.level;
			double money = _gameController.model.currentMoney;
			_discoverPrice = _farmModel.staticModel.discover_prices[_currentFruitIndex];
			_evolvePrice = _farmModel.staticModel.evolve_prices[_currentFruitIndex];

			// A page counts as discovered when its index is at or below fruitLevelDiscovered.
			if (_currentFruitIndex <= _farmModel.fruitLevelDiscovered)
			{
				_isDiscovered = true;
			}
			else
			{
				_isDiscovered = false;
			}

			int farmIndex = _farmModel.staticModel.type_index;
			string farmNameKey = "FARM_TYPE_" + farmIndex;
			string farmName = Language.Get(farmNameKey, "FARMS");

			if (_isDiscovered)
			{
				string spriteName = _farmModel.staticModel.icon + "_evolution_" + _currentFruitIndex;
				this.fruitIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(spriteName);

				string fruitNameLanguageKey = "FRUIT_" + farmIndex + "_" + _currentFruitIndex;
				this.fruitNameLabel.text = Language.Get(fruitNameLanguageKey, "FRUITS");

				float fruitValue = _farmModel.staticModel.fruit_values[_currentFruitIndex];
				string fruitValueUnit;
				string fruitValueString = fruitValue.ToShortNoDecimalsInUnit(out fruitValueUnit);
				if (!string.IsNullOrEmpty(fruitValueUnit))
				{
					fruitValueString += " " + fruitValueUnit;
				}
				this.fruitValueLabel.text = fruitValueString;
				this.fruitValueLabel.color = _evolutionValueDefaultColor;

				string fruitDescriptionLanguageKey = fruitNameLanguageKey + "_DESC";
				this.fruitDescriptionLabel.text = Language.Get(fruitDescriptionLanguageKey, "FRUITS");

				string evolvePriceUnit;
				string evolvePriceString = _evolvePrice.ToShortUnit(out evolvePriceUnit);
				if (!string.IsNullOrEmpty(evolvePriceUnit))
				{
					evolvePriceString += " " + evolvePriceUnit;
				}

				// Pages at or below the farm's current level show no button, only a title marking
				// the fruit as a previous or the current one. Higher pages show the evolve price
				// on either the enabled or the disabled button, depending on money.
				if (_currentFruitIndex < currentLevel)
				{
					disabledEvolveButton.gameObject.SetActive(false);
					evolveButton.gameObject.SetActive(false);
					this.bottomTitle.text = string.Format(Language.Get("UI_EVOLUTION_POPUP_PREVIOUS_FRUIT_BOTTOM_TITLE", "UI"), farmName);
				}
				else if (_currentFruitIndex == currentLevel)
				{
					disabledEvolveButton.gameObject.SetActive(false);
					evolveButton.gameObject.SetActive(false);
					this.bottomTitle.text = string.Format(Language.Get("UI_EVOLUTION_POPUP_CURRENT_FRUIT_BOTTOM_TITLE", "UI"), farmName);
				}
				else
				{
					this.evolveButtonTitle.text = Language.Get("UI_EVOLUTION_POPUP_EVOLVE_BUTTON", "UI");
					this.disabledEvolveButtonTitle.text = this.evolveButtonTitle.text;
					this.bottomTitle.text = string.Format(Language.Get("UI_EVOLUTION_POPUP_NEXT_FRUIT_BOTTOM_TITLE", "UI"), farmName);

					if (money >= _evolvePrice)
					{
						this.evolveButton.label.text = evolvePriceString;
						disabledEvolveButton.gameObject.SetActive(false);
						evolveButton.gameObject.SetActive(true);
						_isButtonEnabled = true;
					}
					else
					{
						this.disabledEvolveButton.label.text = evolvePriceString;
						disabledEvolveButton.gameObject.SetActive(true);
						evolveButton.gameObject.SetActive(false);
						_isButtonEnabled = false;
					}
				}
			}
			else
			{
				// Undiscovered pages hide the fruit behind a placeholder icon and name and offer
				// the discover price instead.
				this.fruitIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_evolution_undiscovered");
				this.fruitNameLabel.text = Language.Get("UI_EVOLUTION_POPUP_NOT_DISCOVERED_FRUIT_NAME", "UI");
				this.fruitValueLabel.text = "????";
				this.fruitValueLabel.color = _evolutionValueDiscoverColor;
				this.fruitDescriptionLabel.text = Language.Get("UI_EVOLUTION_POPUP_NOT_DISCOVERED_FRUIT_DESCRIPTION", "UI");

				this.evolveButtonTitle.text = Language.Get("UI_EVOLUTION_POPUP_DISCOVER_BUTTON", "UI");
				this.disabledEvolveButtonTitle.text = this.evolveButtonTitle.text;
				this.bottomTitle.text = Language.Get("UI_EVOLUTION_POPUP_DISCOVER_BOTTOM_TITLE", "UI");

				string discoverPriceUnit;
				string discoverPriceString = _discoverPrice.ToShortUnit(out discoverPriceUnit);
				if (!string.IsNullOrEmpty(discoverPriceUnit))
				{
					discoverPriceString += " " + discoverPriceUnit;
				}
				disabledEvolveButton.label.text = discoverPriceString;

				if (money >= _discoverPrice)
				{
					this.evolveButton.label.text = discoverPriceString;
					disabledEvolveButton.gameObject.SetActive(false);
					evolveButton.gameObject.SetActive(true);
					this._isButtonEnabled = true;
				}
				else
				{
					this.disabledEvolveButton.label.text = discoverPriceString;
					disabledEvolveButton.gameObject.SetActive(true);
					evolveButton.gameObject.SetActive(false);
					this._isButtonEnabled = false;
				}

				this._isButtonEnabled = false;
			}

			// Highlights the dot of the shown page and dims the others.
			int currentPageCount = _farmModel.staticModel.fruit_values.Length;
			for (int i = 0; i < currentPageCount; i++)
			{
				Image pageIcon = pageIcons[i];

				if (i == _currentFruitIndex)
				{
					pageIcon.color = _evolutionPageSelectedColor;
				}
				else
				{
					pageIcon.color = _evolutionPageDeselectedColor;
				}
			}
		}

		public void OnOutAnimationStart ()
		{
			this._farmModel = null;
		}

		public void OnLeftArrowButtonClick ()
		{
			// Arrow and evolve clicks are ignored while the popup is not visible.
			if (!base.isVisible) return;
			if (_currentFruitIndex <= 0) return;

			this._currentFruitIndex--;
			this.RefreshFruit();
		}

		public void OnRightArrowButtonClick ()
		{
			if (!base.isVisible) return;

			int currentPageCount = _farmModel.staticModel.fruit_values.Length;

			// Stops at the last fruit page, just as the left arrow stops at page 0.
			if (_currentFruitIndex >= currentPageCount - 1) return;

			this._currentFruitIndex++;
			this.RefreshFruit();
		}

		public void OnEvolveButtonClick ()
		{
			if (!base.isVisible) return;
			
			GameModel gameModel = _gameController.model;

			// Acts on the state cached by the last RefreshFruit and checks money again before
			// spending.
			if (!this._isDiscovered)
			{
				if (gameModel.currentMoney < _discoverPrice) return;
				
				gameModel.currentMoney -= _discoverPrice;
				// Discovery records the shown page as the highest discovered fruit and redraws
				// that page in place.
				_farmModel.fruitLevelDiscovered = _currentFruitIndex;
				this.discoverFx.Play();
				_musicSystem.PlayUISound("ui_evolution_discover", string.Empty);
				this.RefreshFruit();

				//go to next tutorial step
				if (_userModel.isTutorialRunning && gameModel.currentMoney >= _evolvePrice)
				{
					Hide();
				}
			}
			else
			{
				if (gameModel.currentMoney < _evolvePrice) return;

				gameModel.currentMoney -= _evolvePrice;
				// Evolving sets the farm straight to the shown level, which can skip levels, and
				// then resets the farm.
				_farmModel.dynamicModel.level = _currentFruitIndex;
				this._farmSystem.ResetFarm(_farmModel);

				//quest FRUIT_EVOLUTION
				switch(_farmModel.staticModel.type_index)
				{
					case 0:
						_gameController.SetQuestProgress(LocalQuestModel.eType.TOMATO_EVOLUTION, _currentFruitIndex);
						_gameController.RefreshAchievementProgress(LocalQuestModel.eType.TOMATO_EVOLUTION);
					break;
					case 1:
						_gameController.SetQuestProgress(LocalQuestModel.eType.BANANA_EVOLUTION, _currentFruitIndex);
						_gameController.RefreshAchievementProgress(LocalQuestModel.eType.BANANA_EVOLUTION);
					break;
					case 2:
						_gameController.SetQuestProgress(LocalQuestModel.eType.COCONUT_EVOLUTION, _currentFruitIndex);
						_gameController.RefreshAchievementProgress(LocalQuestModel.eType.COCONUT_EVOLUTION);
					break;
					case 3:
						_gameController.SetQuestProgress(LocalQuestModel.eType.WATERMELON_EVOLUTION, _currentFruitIndex);
						_gameController.RefreshAchievementProgress(LocalQuestModel.eType.WATERMELON_EVOLUTION);
					break;
				}

				_gameController.ResetQuestProgress();

				// A new challenge is started only when no quest is active after the reset.
				if (_gameController.model.currentQuest == null)
					_gameController.SetNewChallenge();
				
				_saveSystem.Save();

				// Resets the research popup's scroll history for this farm type, then opens the
				// loading screen for the evolved farm before hiding.
				ResearchPopup researchPopup = _menuProvider.GetMenuNow<ResearchPopup>("ResearchPopup");
				researchPopup.ResetScrollHistory(_farmModel.staticModel.type_index);

				_gameController.ShowEvolutionLoading (_farmModel);
				base.Hide();
			}
		}

		/// <summary>
		/// Switching tabs reruns Refresh, which chooses the starting page again for the new farm.
		/// </summary>
		private void OnTabButtonClick (RadioButton button)
		{
			TabButton tabButton = (TabButton) button;
			this.SetFarmModel(tabButton.farmModel);
			this.Refresh();
		}
	}
}
