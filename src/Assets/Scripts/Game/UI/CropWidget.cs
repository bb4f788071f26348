/*
 * Drives one crop slot of a farm in the UI: its level, plant capacity, icon, and the price and
 * state of its upgrade button. All of these are read from a FarmModel's static tables and dynamic
 * crop levels. SetFarmModel and SetIndex must be called before Show, which hides slots beyond the
 * price table and then refreshes. Refresh computes cropLevel first, and RefreshPrice and
 * RefreshButton depend on it. Clicks go to the owner's callback, and ShowUpgradeFx plays a pooled
 * particle on the upgrade button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlecats
{
    public class CropWidget : MonoBehaviour
    {
        public delegate void OnCropWidgetClick(CropWidget cropWidget);

        public Image icon;
        public TextMeshProUGUI levelLabel;
        public TextMeshProUGUI capacityLabel;
        public BasicButton upgradeButton;
        public BasicButton disabledUpgradeButton;
        public GameObject completedIconObject;
        public GameObject lockedObject;

        [Inject]
        private GameController _gameController;

        [Inject]
        private IAssetProvider _assetProvider;

        private FarmModel _farmModel;
        private OnCropWidgetClick _clickCallback;

        public int index { get; private set; }
        public int cropLevel { get; private set; }
        public double price { get; private set; }

        /// <summary>
        /// The highest level is the last index of crop_max_plants; for example, five entries give
        /// 4.
        /// </summary>
        private int maxLevel { get { return _farmModel.staticModel.crop_max_plants.Length - 1; } }

        public void SetFarmModel(FarmModel farmModel)
        {
            _farmModel = farmModel;
        }

        public void SetIndex(int newIndex)
        {
            index = newIndex;
        }

        public void SetClickCallback(OnCropWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            // The number of slots is taken from the length of the first level's price array.
            gameObject.SetActive(index < _farmModel.staticModel.crop_prices[0].Length);
            Refresh();
        }

        public void Refresh()
        {
            var cropLevels = _farmModel.dynamicModel.cropLevels;
            // A slot with no stored level is unbought and gets -1, shown as level 0 with level-0
            // capacity and the add icon.
            cropLevel = index < cropLevels.Count ? cropLevels[index] : -1;
            levelLabel.text = (cropLevel + 1).ToString();
            capacityLabel.text = _farmModel.staticModel.crop_max_plants[Mathf.Max(cropLevel, 0)].ToDotSeparated("N0");
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(cropLevel >= 0 ? _farmModel.staticModel.icon + "_crop_" + (cropLevel + 1) : "icon_add");
            RefreshPrice();
            RefreshButton();
        }

        public void RefreshPrice()
        {
            // At max level the price is not recomputed; it goes unused then, because completed
            // hides both buttons.
            if (cropLevel >= maxLevel) return;
            double[] prices = _farmModel.staticModel.crop_prices[cropLevel + 1];
            // The next level's price list is indexed by the CountAtLeast result for that level,
            // clamped to its last entry; for example, prices [100, 200, 400] with a result of 5
            // give 400.
            price = prices[Mathf.Min(FarmModel.CountAtLeast(_farmModel.dynamicModel.cropLevels, cropLevel + 1), prices.Length - 1)];
            string unit;
            string text = price.ToShortUnit(out unit);
            upgradeButton.label.text = disabledUpgradeButton.label.text = string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        public void RefreshButton()
        {
            bool completed = cropLevel >= maxLevel;
            // An unbought slot is locked when its index is above the CountAtLeast result for level
            // 0.
            bool locked = cropLevel < 0 && index > FarmModel.CountAtLeast(_farmModel.dynamicModel.cropLevels, 0);
            RefreshButtons(upgradeButton, disabledUpgradeButton, completedIconObject, lockedObject, completed, locked, _gameController.model.currentMoney >= price);
        }

        /// <summary>
        /// When a slot is neither completed nor locked, exactly one of the two buttons is shown,
        /// chosen by affordable.
        /// </summary>
        public static void RefreshButtons(BasicButton upgrade, BasicButton disabled, GameObject completedIcon, GameObject lockedIcon, bool completed, bool locked, bool affordable)
        {
            completedIcon.SetActive(completed);
            lockedIcon.SetActive(locked);
            upgrade.gameObject.SetActive(!completed && !locked && affordable);
            disabled.gameObject.SetActive(!completed && !locked && !affordable);
        }

        public void OnUpgradeButtonClick()
        {
            // Does nothing when no callback has been set.
            if (_clickCallback != null) _clickCallback(this);
        }

        public void ShowUpgradeFx()
        {
            UIPooledParticle fx = WidgetPool.instance.getObject("FX_UpgradeButton", true).GetComponent<UIPooledParticle>();
            // Parented with worldPositionStays false so the effect keeps its local placement under
            // the button.
            fx.transform.SetParent(upgradeButton.transform, false);
            fx.effect.Play();
        }
    }
}
