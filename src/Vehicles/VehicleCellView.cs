/*
 * Drives one row of a scrolling vehicle list. Refresh reads the farm model for the slot at
 * dataIndex and shows an owned vehicle with its capacity and next-level gain, an "add" slot for
 * the next purchasable vehicle, or an empty placeholder. RefreshPrice computes the upgrade cost,
 * and RefreshButton switches between enabled, disabled and completed visuals by comparing that
 * cost with current money. Holding the button for half a second starts repeated calls to the click
 * callback every 0.1 seconds, while a plain click calls it once. SetFarmModel and SetClickCallback
 * must be called before Show, because Refresh and Upgrade read them, and OnDisable clears them
 * again.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using zaltanix.game;
using EnhancedUI.EnhancedScroller;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlecats
{
    public class VehicleCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        /// <summary>
        /// NONE means the button has not been evaluated since the last Refresh. RefreshButton only
        /// toggles GameObjects when the state actually changes.
        /// </summary>
        public enum eButtonState
        {
            NONE,
            ENABLED,
            DISABLED,
            COMPLETED
        }

        [Inject]
        private ColorLibrary _colorLibrary;
        [Inject]
        private GameController _gameController;
        [Inject]
        private IAssetProvider _assetProvider;

        public Image icon;
        public GameObject builtContainer;
        public GameObject emptyContainer;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI capacityLabel;
        public TextMeshProUGUI nextLevelCapacityLabel;
        public TextMeshProUGUI levelLabel;
        public BasicButton upgradeButton;
        public BasicButton disabledUpgradeButton;
        public GameObject completedIconObject;
        public GameObject emptyLabelObject;

        /// <summary>
        /// Shared by every cell and looked up from the color library once, on the first Show of any
        /// cell.
        /// </summary>
        private static Color _addIconColor;
        private static bool _isStaticInitialized;

        private OnVehicleCellViewClick _clickCallback;
        private eButtonState _buttonState;
        private int _vehicleMaxLevel;
        /// <summary>
        /// Counts down from 0.5 in RefreshButtonHold. A negative value means auto-repeat has
        /// started, which makes OnUpgradeButtonClick ignore the click that ends the hold.
        /// </summary>
        private float _holdTimeLeft;
        private Coroutine _refreshButtonHoldCoroutine;
        /// <summary>
        /// Set when the pointer leaves the button, so a later release does not trigger an upgrade.
        /// </summary>
        private bool _hasExitButton;

        public delegate void OnVehicleCellViewClick(VehicleCellView vehicleCellView);

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
        public FarmModel farmModel { get; private set; }
        public double price { get; private set; }
        public int vehicleLevel { get; private set; }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void SetClickCallback(OnVehicleCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            _hasExitButton = false;
            // A recycled cell must not keep auto-upgrading from a hold that started before it was
            // shown again.
            StopRefreshButtonHold();

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _addIconColor = _colorLibrary.GetAssociatedColor("addCropIcon");
            }

            Refresh();
        }

        public void Refresh()
        {
            vehicleLevel = farmModel.GetVehicleLevel(dataIndex);
            // The max level is the last index of the capacity table. For example, a length of 5
            // gives a max level of 4, which is displayed as level 5.
            _vehicleMaxLevel = farmModel.staticModel.vehicle_max_fruits.Length - 1;

            FarmStaticModel staticModel = farmModel.staticModel;

            // A non-negative level means the slot holds a built vehicle. Otherwise the next branch
            // checks whether dataIndex equals the vehicle count, which makes it the first unbuilt
            // slot offered for purchase; any later slot shows only the empty label.
            if (vehicleLevel >= 0)
            {
                builtContainer.SetActive(true);
                emptyContainer.SetActive(true);

                emptyLabelObject.SetActive(false);

                levelLabel.text = (vehicleLevel + 1).ToString();
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_transport_" + (vehicleLevel + 1));
                icon.color = Color.white;
                icon.SetNativeSize();

                double currentCapacity = staticModel.vehicle_max_fruits[vehicleLevel];
                string extension;
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), currentCapacity.ToNoDecimalsPerMinuteUnit(out extension) + extension);

                if (vehicleLevel < _vehicleMaxLevel)
                {
                    double nextLevelCapacity = staticModel.vehicle_max_fruits[vehicleLevel + 1];
                    // Shows the gain rather than the total. For example, capacities of 10 and 25
                    // at levels 0 and 1 display +15 while at level 0.
                    double levelUpCapacity = nextLevelCapacity - currentCapacity;

                    nextLevelCapacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_NEXT_LEVEL_CAPACITY", "UI"), levelUpCapacity.ToNoDecimalsPerMinuteUnit(out extension) + extension);
                }
                else
                    nextLevelCapacityLabel.text = string.Empty;
            }
            else if(dataIndex == farmModel.GetNumVehicles())
            {
                builtContainer.SetActive(false);
                emptyContainer.SetActive(true);

                emptyLabelObject.SetActive(false);

                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_add");
                icon.color = _addIconColor;
                icon.SetNativeSize();

                // Takes the entry one above the reported level and formats it with ToShortUnit,
                // not the per-minute format used for built vehicles.
                double capacity = staticModel.vehicle_max_fruits[vehicleLevel + 1];
                string extension;
                capacityLabel.text = string.Format(Language.Get("UI_VEHICLE_WIDGET_CAPACITY", "UI"), capacity.ToShortUnit(out extension) + extension);
            }
            else
            {
                builtContainer.SetActive(false);
                emptyContainer.SetActive(false);

                emptyLabelObject.SetActive(true);
            }

            // The localization key uses the one-based level, and this also runs for unbuilt and
            // empty slots.
            nameLabel.text = Language.Get("VEHICLE_"+(vehicleLevel + 1), "VEHICLES");
            RefreshPrice();

            // Resetting to NONE forces RefreshButton to reapply all button visuals, including
            // hiding the completed icon.
            _buttonState = eButtonState.NONE;
            RefreshButton();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void RefreshCellView()
        {

        }

        private void OnDisable()
        {
            // A pooled cell keeps no model or callback. The coroutine handle is dropped because
            // Unity stops a MonoBehaviour's coroutines when its GameObject is deactivated.
            farmModel = null;
            _clickCallback = null;
            _refreshButtonHoldCoroutine = null;
        }

        public void RefreshPrice()
        {
            // At max level the price is not recomputed and keeps its old value. RefreshButton
            // reaches COMPLETED before it would read it.
            if(vehicleLevel < _vehicleMaxLevel)
            {
                FarmStaticModel staticModel = farmModel.staticModel;
                // Prices are indexed first by target level, then by how many vehicles already have
                // that level. For example, if one vehicle is already at the next level, the second
                // entry is used.
                double[] prices = staticModel.vehicle_prices[vehicleLevel + 1];

                int numVehiclesAtNextLevel = farmModel.GetNumVehiclesAtLevel(vehicleLevel + 1);
                price = prices[numVehiclesAtNextLevel];

                // The multiplier removes a fraction of the price: 0.2 on 150 gives 120.
                price -= price * farmModel.vehicleCostMultiplier;

                string extension;

                string text = price.ToShortUnit(out extension);

                // The unit suffix is appended with a space only when ToShortUnit produced one.
                if(!string.IsNullOrEmpty(extension))
                    text = text + " " + extension;

                upgradeButton.label.text = text;
                disabledUpgradeButton.label.text = upgradeButton.label.text;
            }
        }

        public void RefreshButton()
        {
            // COMPLETED is final until Refresh resets the state to NONE.
            if(_buttonState == eButtonState.COMPLETED)
                return;

            if(vehicleLevel >= _vehicleMaxLevel)
            {
                _buttonState = eButtonState.COMPLETED;

                disabledUpgradeButton.gameObject.SetActive(false);
                upgradeButton.gameObject.SetActive(false);

                completedIconObject.SetActive(true);

                return;
            }
            else if(_buttonState == eButtonState.NONE)
                completedIconObject.SetActive(false);

            GameModel gameModel = _gameController.model;

            // The state checks below make repeated calls cheap, because SetActive runs only on a
            // transition between DISABLED and ENABLED.
            if(gameModel.currentMoney < price)
            {
                if(_buttonState != eButtonState.DISABLED)
                {
                    _buttonState = eButtonState.DISABLED;
                    disabledUpgradeButton.gameObject.SetActive(true);
                    upgradeButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if(_buttonState != eButtonState.ENABLED)
                {
                    _buttonState = eButtonState.ENABLED;
                    disabledUpgradeButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(true);
                }
            }
        }

        public void OnButtonPointerDown()
        {
            _hasExitButton = false;

            // The handle is kept so that pointer up, pointer exit or Show can stop the hold.
            _refreshButtonHoldCoroutine = StartCoroutine(RefreshButtonHold());
        }

        public void OnButtonPointerUp()
        {
            StopRefreshButtonHold();
        }

        public void OnButtonPointerExit()
        {
            _hasExitButton = true;

            StopRefreshButtonHold();
        }

        private IEnumerator RefreshButtonHold()
        {
            _holdTimeLeft = 0.5f;

            // The half-second threshold is measured with frame deltaTime, and the loop ends once
            // the remainder drops below zero.
            while(_holdTimeLeft >= 0f)
            {
                yield return null;

                _holdTimeLeft -= Time.deltaTime;
            }

            // The coroutine never calls RefreshButton itself. Repetition stops only when something
            // else calls it and the state leaves ENABLED, or when the hold is stopped.
            while(_buttonState == eButtonState.ENABLED)
            {
                Upgrade();

                yield return new WaitForSeconds(0.1f);
            }
        }

        private void StopRefreshButtonHold()
        {
            if(_refreshButtonHoldCoroutine != null)
            {
                StopCoroutine(_refreshButtonHoldCoroutine);
                _refreshButtonHoldCoroutine = null;
            }
        }

        public void OnUpgradeButtonClick()
        {
            // Skips the click if auto-repeat already fired during this hold, or if the pointer
            // left the button before release.
            if(_holdTimeLeft < 0f || _hasExitButton)
                return;

            StopRefreshButtonHold();

            Upgrade();
        }

        private void Upgrade()
        {
            if(_clickCallback != null)
                _clickCallback(this);
        }

        public void ShowUpgradeFx()
        {
            // Takes a pooled particle, parents it to this cell at the upgrade button's local
            // position, and resets its scale and rotation before playing it.
            UIPooledParticle fx = WidgetPool.instance.getObject("FX_UpgradeButton", true).GetComponent<UIPooledParticle>();
            Transform fxTransform = fx.transform;
            fxTransform.SetParent(transform);
            fxTransform.localPosition = upgradeButton.transform.localPosition;
            fxTransform.localScale = Vector3.one;
            fxTransform.rotation = Quaternion.identity;
            fx.effect.Play();
        }
    }
}
