/*
 * Displays one farm statistic chosen in the inspector. RefreshStat sets the localized caption, the
 * icon and the formatted value. The value either sums a per-farm figure over every loaded farm or
 * returns a game-wide counter, and its formatting depends on the stat. Nothing here refreshes on
 * its own, so the owner must call RefreshStat.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.injection;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace zaltanix.idlecats
{
    public class StatWidget : MonoBehaviour
    {
        public enum Stat
        {
            ProductValue,
            VehicleCapacity,
            Extraction,
            ProductSold,
            Birds,
            LifetimeEarning,
            PrestigeMade
        }

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private FarmSystem _farmSystem;

        [Inject]
        private GameController _gameController;

        [Inject]
        private IColorLibrary _colorLibrary;

        [SerializeField]
        private TextMeshProUGUI _statLabel;

        [SerializeField]
        private TextMeshProUGUI _valueLabel;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Stat _stat;

        public void RefreshStat()
        {
            // The caption key comes from the enum name; ProductValue gives "PRODUCTVALUE_STAT" in
            // the UI table, so renaming a member changes its key.
            _statLabel.text = Language.Get(_stat.ToString().ToUpper() + "_STAT", "UI");

            RefreshIcon();
            RefreshValue();
        }

        private void RefreshIcon()
        {
            _icon.gameObject.SetActive(true);

            // ProductSold and Birds have no case here, so their icon is hidden.
            switch (_stat)
            {
                case Stat.ProductValue:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gold_mini");
                    _icon.color = Color.white;
                    break;
                case Stat.VehicleCapacity:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_transport");
                    _icon.color = _colorLibrary.GetAssociatedColor("addCropIcon");
                    break;
                case Stat.Extraction:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_plant");
                    _icon.color = _colorLibrary.GetAssociatedColor("addCropIcon");
                    break;
                case Stat.LifetimeEarning:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_gold_mini");
                    _icon.color = Color.white;
                    break;
                case Stat.PrestigeMade:
                    _icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_prestige");
                    _icon.color = _colorLibrary.GetAssociatedColor("addCropIcon");
                    break;
                default:
                    _icon.gameObject.SetActive(false);
                    break;
            }
        }

        private void RefreshValue()
        {
            double farmValue = GetFarmValue();
            // "-" remains only for a stat with no case below.
            string valueString = "-";
            string shortUnit;
            switch (_stat)
            {
                // Rate stats use the per-minute formatter and totals use the short formatters;
                // each appends the unit returned by its formatter after a space.
                case Stat.VehicleCapacity:
                case Stat.Extraction:
                    valueString = farmValue.ToNoDecimalsPerMinuteUnit(out shortUnit);
                    valueString += " " + shortUnit;
                    break;
                case Stat.ProductSold:
                    valueString = farmValue.ToShortNoDecimalsInUnit(out shortUnit);
                    valueString += " " + shortUnit;
                    break;
                case Stat.Birds:
                case Stat.PrestigeMade:
                    valueString = farmValue.ToString();
                    break;
                case Stat.ProductValue:
                case Stat.LifetimeEarning:
                    valueString = farmValue.ToShortUnit(out shortUnit);
                    valueString += " " + shortUnit;
                    break;
            }

            _valueLabel.text = valueString;
        }

        private double GetFarmValue()
        {
            double value = 0d;
            // Farms for which GetModel returns null are skipped.
            for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
            {
                FarmModel farmModel = _farmSystem.GetModel(i);
                if (farmModel == null)
                {
                    continue;
                }
                // Per-farm stats are summed across farms; for example, fruit values 10 and 25 give
                // 35.
                switch (_stat)
                {
                    case Stat.ProductValue:
                        value += farmModel.fruitValue;
                        break;
                    case Stat.VehicleCapacity:
                        value += farmModel.vehicleCapacity;
                        break;
                    case Stat.Extraction:
                        value += farmModel.GetPlantsIncreasePerMin();
                        break;
                    case Stat.ProductSold:
                        value += farmModel.GetFruitsProduced();
                        break;
                    // Game-wide counters are returned on the first non-null farm without summing.
                    // If there are no farms, or every farm is null, the result stays 0.
                    case Stat.Birds:
                        return _gameController.model.dronesCaught;
                    case Stat.LifetimeEarning:
                        return _gameController.model.totalMoneyEarned;
                    case Stat.PrestigeMade:
                        return _gameController.model.prestigeDoneCount;
                }
            }

            return value;
        }
    }
}
