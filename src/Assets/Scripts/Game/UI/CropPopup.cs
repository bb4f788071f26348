/*
 * Popup for buying and upgrading the crops of one farm, with tabs to switch between farms.
 * SetFarmModel must be called before the popup animates in, because OnInAnimationStart reads
 * farmModel through Refresh; OnOutAnimationStart clears it, which also stops the per-frame Update.
 * Crop widget clicks spend the player's money, extend the farm's crop lists, and refresh the map,
 * the plant capacity and the prices of sibling widgets. A tutorial arrow can point at the upgrade
 * button of the second crop widget and is hidden once that widget is upgraded.
 */
using System;
using System.Linq;

namespace zaltanix.idlecats
{
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using Zenject;
	using zaltanix.ui;

	public class CropPopup : IdleCatsBasicPopup
	{
		public TextMeshProUGUI maxCapacityLabel;
		public CapacityBar utilizationBar;

		public CropWidget[] cropWidgets;

		public Image topFrame;
		public HorizontalLayoutGroup tabsLayout;
		public TabButton largeTabButton;
		public TabButton[] smallTabButtons;

		public InfoWidget infoWidget;

		[Inject]
		private GameController _gameController;

		[Inject]
		private CharacterSystem _characterSystem;

		[Inject]
		private FarmSystem _farmSystem;

		[Inject]
		private MapSystem _mapSystem;
		
		[Inject]
		private MenuProvider _menuProvider;

		public FarmModel farmModel { get; private set; }
		
		private bool _showTutorialArrow;

		public void ShowTutorialArrow()
		{
			_showTutorialArrow = true;
		}

		public void HideTutorialArrow()
		{
			_showTutorialArrow = false;
		}

		public void SetFarmModel (FarmModel newFarmModel)
		{
			farmModel = newFarmModel;
		}

		public void OnInAnimationStart ()
		{
			utilizationBar.Show();

			this.Refresh();
			
			// One farm sits in the large tab, so Count - 1 small tabs are in use and this hides
			// the rest. For example, four farms leave small tabs from index 3 on hidden.
			for (int i = _farmSystem.modelManager.models.Count - 1; i < smallTabButtons.Length; i++)
			{
				TabButton tabButton = smallTabButtons[i];
				tabButton.Hide();
			}
			
			if (_showTutorialArrow)
			{
				var arrow = _menuProvider.GetMenuNow<UITutorialArrowWidget>("UITutorialArrowWidget");
				arrow.ShowArrow(cropWidgets[1].upgradeButton.transform, 180);
			}
		}

		private void Refresh ()
		{
			this.RefreshMaxCapacity();

			this.largeTabButton.SetFarmModel(farmModel);
			this.largeTabButton.SetIndex(farmModel.staticModel.type_index);
			this.largeTabButton.Show();
			// Moving the large tab to its farm's type index keeps the tabs in farm-type order in
			// the layout.
			this.largeTabButton.transform.SetSiblingIndex(farmModel.staticModel.type_index);
			this.topFrame.color = largeTabButton.frame.color;

			int smallIndex = 0;
			// Small tabs are filled in model-list order, skipping the selected farm, so
			// smallTabButtons needs at least Count - 1 entries.
			for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
			{
				FarmModel fm = _farmSystem.modelManager.models[i];

				if (fm.id != farmModel.id)
				{
					TabButton tabButton = smallTabButtons[smallIndex];
					tabButton.SetRadioButtonCallback(this.OnTabButtonClick);
					tabButton.SetFarmModel(fm);
					tabButton.SetIndex(fm.staticModel.type_index);
					tabButton.Show();
					smallIndex++;
				}
			}

			for (int i = 0; i < cropWidgets.Length; i++)
			{
				CropWidget cropWidget = cropWidgets[i];
				cropWidget.SetFarmModel(farmModel);
				cropWidget.SetClickCallback(this.OnCropWidgetClick);
				cropWidget.SetIndex(i);
				cropWidget.Show();
			}

			this.infoWidget.HideNow();
		}

		public void OnOutAnimationStart ()
		{
			this.farmModel = null;
			this.infoWidget.Hide();
			
			if (_showTutorialArrow)
			{
				var arrow = _menuProvider.GetMenuNow<UITutorialArrowWidget>("UITutorialArrowWidget");
				arrow.Hide();
			}
		}

		private void RefreshMaxCapacity ()
		{
			this.maxCapacityLabel.text = farmModel.maxPlants.ToDotSeparated("N0");
			this.RefreshUtilizationBar();
		}

		private void RefreshUtilizationBar ()
		{
			this.utilizationBar.SetValue((float) (farmModel.plants / farmModel.maxPlants));
		}

		/// <summary>
		/// While a farm is set, the capacity bar and every widget's button are redrawn each frame
		/// so they follow plant growth and money.
		/// </summary>
		private void Update ()
		{
			if (farmModel == null) return;

			this.RefreshUtilizationBar();

			for (int i = 0; i < cropWidgets.Length; i++)
			{
				CropWidget cw = cropWidgets[i];
				cw.RefreshButton();
			}
		}

		public void OnCropWidgetClick (CropWidget cropWidget)
		{
			if (_gameController.model.currentMoney < cropWidget.price) return;
			
			var dynamicModel = farmModel.dynamicModel;
			// Pads both lists up to this widget's index, using -1 as a level that the check below
			// treats as a first purchase and -2 as the matching plant mode. For example, index 2
			// on empty lists adds three entries to each.
			while (dynamicModel.cropLevels.Count <= cropWidget.index)
			{
				dynamicModel.cropLevels.Add(-1);
				farmModel.cropPlantModes.Add(-2);
			}

			int currentLevel = cropWidget.cropLevel;
			dynamicModel.cropLevels[cropWidget.index] = currentLevel + 1;

			// Characters for a crop are created only on its first purchase, which raises its level
			// from -1 to 0.
			if (currentLevel == -1)
			{
				_characterSystem.CreateCropCharacters (farmModel, cropWidget.index);
			}

			_gameController.model.currentMoney -= cropWidget.price;

			_mapSystem.RefreshMapCrop (farmModel, cropWidget.index);
			_farmSystem.RefreshMaxPlants (farmModel);

			cropWidget.Refresh();
			cropWidget.ShowUpgradeFx();

			// Only widgets that still show the level this one had before the upgrade recompute
			// their price.
			for (int i = 0; i < cropWidgets.Length; i++)
			{
				CropWidget cw = cropWidgets[i];

				if (cw.cropLevel == currentLevel)
				{
					cw.RefreshPrice();
				}
			}

			this.RefreshMaxCapacity();
			
			if (cropWidget.index == 1 && _showTutorialArrow)
			{
				var arrow = _menuProvider.GetMenuNow<UITutorialArrowWidget>("UITutorialArrowWidget");
				arrow.Hide();
			}
		}

		public void OnMaxCapacityInfoButtonClick ()
		{
			infoWidget.Show();
		}

		private void OnTabButtonClick (RadioButton button)
		{
			TabButton tabButton = (TabButton) button;
			this.SetFarmModel(tabButton.farmModel);
			this.Refresh();
		}
	}
}
