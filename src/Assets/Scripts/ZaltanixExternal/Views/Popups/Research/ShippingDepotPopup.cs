/*
 * Drives the shipping-depot popup for one farm. It shows vehicle count against the limit,
 * per-minute vehicle capacity, a utilization bar, one tab per farm and a vehicle upgrade list.
 * SetFarmModel must be called before OnInAnimationStart, because Refresh reads farmModel directly.
 * Tab clicks swap the farm and rerun Refresh, while vehicle clicks spend money, raise one vehicle
 * level and have the farm and map systems recompute before the header is redrawn. farmModel also
 * marks the popup as open: Update refreshes the bar only while it is set, and OnOutAnimationStart
 * clears it.
 */
using zaltanix.coreserver;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model;
using Zaltanix.Core.Game.Base.Model.GameDynamicData;
using zaltanix.ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlecats
{
    public class ShippingDepotPopup : IdleCatsBasicPopup
    {
        public TextMeshProUGUI title;

        public Image maxCapacityIcon;

        public TextMeshProUGUI maxCapacityLabel;

        public CapacityBar utilizationBar;

        public Image topFrame;

        public HorizontalLayoutGroup tabsLayout;

        public TabButton largeTabButton;

        public TabButton[] smallTabButtons;

        public InfoWidget infoWidget;

        public VehiclesScroller vehiclesScroller;

        [Inject]
        private GameController _gameController;

        [Inject] 
        private CharacterSystem _characterSystem;

        [Inject]
        private FarmSystem _farmSystem;

        [Inject]
        private MapSystem _mapSystem;

        [Inject]
        private IAssetProvider _assetProvider;

        public FarmModel farmModel { get; private set; }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void OnInAnimationStart()
        {
            utilizationBar.Show();
            vehiclesScroller.SetClickCallback(OnVehicleCellViewClick);

            Refresh();

            // Refresh fills one small tab for each other farm, which is indices 0 to Count-2, so
            // hiding starts at Count-1. Example: 3 farms and 5 small tabs fill tabs 0 and 1 and
            // hide 2, 3 and 4. This runs after Refresh, so the hidden tabs stay hidden.
            for (int i = _farmSystem.modelManager.models.Count - 1; i < smallTabButtons.Length; ++i)
            {
                TabButton smallTabButton = smallTabButtons[i];
                smallTabButton.Hide();
            }
        }
        
        private void Refresh()
        {
            //Header
            string iconName = farmModel.staticModel.icon + "_" + farmModel.dynamicModel.level;
            // The sprite name joins the farm's icon name and its current level, so the header art
            // follows the farm level. Example: icon "depot" at level 3 gives "depot_3".
            maxCapacityIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(iconName);
            RefreshMaxCapacity();

            //Tabs
            largeTabButton.SetFarmModel(farmModel);
            largeTabButton.SetIndex(farmModel.staticModel.type_index);
            largeTabButton.Show();
            // Placing the large tab at the farm's type_index keeps the current farm in its own
            // slot among the layout's children. The top frame copies the tab's frame color so the
            // panel matches the selected tab.
            largeTabButton.transform.SetSiblingIndex(farmModel.staticModel.type_index);
            topFrame.color = largeTabButton.frame.color;

            // index counts only the farms other than the current one, so small tabs are filled
            // from slot 0 with no gaps. The current farm is skipped here because the large tab
            // shows it.
            int index = 0;
            for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
            {
                FarmModel otherFarmModel = _farmSystem.modelManager.models[i];

                if (otherFarmModel.id != farmModel.id)
                {
                    TabButton button = smallTabButtons[index];
                    button.SetRadioButtonCallback(OnTabButtonClick);
                    button.SetFarmModel(otherFarmModel);
                    button.SetIndex(otherFarmModel.staticModel.type_index);
                    button.Show();
                    index++;
                }
            }

            //Scroller
            vehiclesScroller.SetFarmModel(farmModel);
            vehiclesScroller.Show();

            //Info
            infoWidget.HideNow();
        }

        public void OnOutAnimationStart()
        {
            farmModel = null;
            infoWidget.Hide();
        }

        public void OnOutAnimationFinish()
        {
            vehiclesScroller.Hide();
        }

        private void RefreshMaxCapacity()
        {
            int numVehicles = farmModel.GetNumVehicles();
            int maxVehicles = farmModel.GetMaxVehicles();

            title.text = Language.Get("UI_SHIPPING_DEPOT_POPUP_TITLE") + " " + numVehicles + "/" + maxVehicles;
            string timeUnit;
            string numberPerMinute = farmModel.vehicleCapacity.ToNoDecimalsPerMinuteUnit(out timeUnit);
            maxCapacityLabel.text = numberPerMinute + " " + timeUnit;

            RefreshUtilizationBar();
        }

        private void RefreshUtilizationBar()
        {
            // The bar value is the used fraction of capacity: fruitsProduced divided by
            // vehicleCapacity, cast to float after the division. Example: 30 produced against a
            // capacity of 60 gives 0.5.
            utilizationBar.SetValue((float)(farmModel.dynamicModel.fruitsProduced / farmModel.vehicleCapacity));
        }

        private void Update()
        {
            // farmModel is null before the first SetFarmModel and after OnOutAnimationStart, so
            // nothing is read in those states.
            if(farmModel == null)
            {
                return;
            }

            RefreshUtilizationBar();
        }

        public void OnVehicleCellViewClick(VehicleCellView vehicleCellView)
        {
            GameModel gameModel = _gameController.model;

            // Without enough money the click does nothing: there is no level change and no charge.
            if (gameModel.currentMoney < vehicleCellView.price)
            {
                return;
            }

            FarmDynamicModel farmDynamicModel = farmModel.dynamicModel;
            // vehicleLevels can be shorter than the list of vehicle slots, so it is padded with -1
            // up to dataIndex. Example: Count 2 and dataIndex 4 adds three -1 entries, giving
            // Count 5.
            while (farmDynamicModel.vehicleLevels.Count <= vehicleCellView.dataIndex)
            {
                farmDynamicModel.vehicleLevels.Add(-1);
            }

            // The new level is the cell view's level plus one, not the list entry plus one. The
            // old level is kept so it can be passed to RefreshPrices.
            int currentLevel = vehicleCellView.vehicleLevel;
            farmDynamicModel.vehicleLevels[vehicleCellView.dataIndex] = currentLevel + 1;

            gameModel.currentMoney -= vehicleCellView.price;

            _mapSystem.RefreshMapShippingDepot(farmModel, vehicleCellView.dataIndex);

            // Capacity is recomputed before the cell, the header and the quest progress are
            // refreshed, so all of them read the upgraded vehicleCapacity.
            _farmSystem.RefreshVehicleCapacity(farmModel);

            vehicleCellView.Refresh();
            vehicleCellView.ShowUpgradeFx();
            vehiclesScroller.RefreshPrices(currentLevel, vehicleCellView.dataIndex);

            RefreshMaxCapacity();
            _gameController.SetQuestProgress(LocalQuestModel.eType.TRANSPORT_CAPACITY, farmModel.vehicleCapacity);
        }

        public void OnMaxCapacityInfoButtonClick()
        {
            infoWidget.Show();
        }

        private void OnTabButtonClick(RadioButton button)
        {
            // The cast relies on Refresh registering this callback only on TabButton instances.
            TabButton tabButton = (TabButton)button;
            SetFarmModel(tabButton.farmModel);
            Refresh();
        }
    }
}
