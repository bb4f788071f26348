/*
 * Drives one row of a scrolling research list. It shows a research's icon, name and level, works
 * out how many levels the next purchase covers and their summed price, and chooses which button or
 * marker is visible. The setters for the farm, research and tier models must run before Show,
 * which fills the texts and then rechecks the tier lock. Clicking upgrade only hands the cell to
 * the callback set by its owner, and that callback is cleared whenever the object is disabled.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace zaltanix.idlecats
{
    public class ResearchCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        public delegate void OnResearchCellViewClick(ResearchCellView researchCellView);

        public Image icon;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI levelLabel;
        public TextMeshProUGUI levelsToBuyLabel;
        public BasicButton upgradeButton;
        public BasicButton disabledUpgradeButton;
        public GameObject completedIconObject;
        public GameObject lockedObject;

        [Inject]
        private GameController _gameController;

        [Inject]
        private IAssetProvider _assetProvider;

        private OnResearchCellViewClick _clickCallback;
        /// <summary>
        /// The research level the shown price was computed for; RefreshPrice compares against it to
        /// skip work.
        /// </summary>
        private int _pricedLevel;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
        public FarmModel farmModel { get; private set; }
        public ResearchModel researchModel { get; private set; }
        public ResearchTierStaticModel researchTierStaticModel { get; private set; }
        public double price { get; private set; }
        public int levelsToBuy { get; private set; }
        public bool requiresResearch { get; private set; }

        public void SetClickCallback(OnResearchCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void SetResearchTierStaticModel(ResearchTierStaticModel newResearchTierStaticModel)
        {
            researchTierStaticModel = newResearchTierStaticModel;
        }

        public void SetResearchModel(ResearchModel newResearchModel)
        {
            researchModel = newResearchModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(researchModel.staticModel.icon);
            nameLabel.text = Language.Get("RESEARCH_" + researchModel.templateId, "RESEARCHES");
            // Price comes first and the tier check second, so the button state is set again with a
            // fresh lock flag after ForceRefreshPrice used the previous one.
            ForceRefreshPrice();
            RefreshTierState();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void RefreshCellView()
        {
            ForceRefreshPrice();
        }

        public void RefreshTierState()
        {
            // The tier is locked while the farm has fewer research levels than it needs: 10
            // required against 7 owned sets this to true.
            requiresResearch = researchTierStaticModel.required_researches > farmModel.researchLevelsCount;
            RefreshButton();
        }

        public bool RefreshPrice()
        {
            // Returns false when neither the level nor the level count has changed. In MAX mode
            // the count follows current money, so a change in money can force a recompute.
            if (_pricedLevel == researchModel.level && levelsToBuy == GetLevelsToBuy()) return false;
            ForceRefreshPrice();
            return true;
        }

        public void ForceRefreshPrice()
        {
            _pricedLevel = researchModel.level;
            levelsToBuy = GetLevelsToBuy();
            price = GetPrice(levelsToBuy);
            levelLabel.text = researchModel.level + "/" + researchModel.staticModel.max_level;
            levelsToBuyLabel.text = "x" + levelsToBuy;
            string unit;
            string text = price.ToShortUnit(out unit);
            // Both buttons show the same text, with the unit added after a space only when
            // ToShortUnit gives one.
            upgradeButton.label.text = disabledUpgradeButton.label.text = string.IsNullOrEmpty(unit) ? text : text + " " + unit;
            RefreshButton();
        }

        public void RefreshButton()
        {
            CropWidget.RefreshButtons(upgradeButton, disabledUpgradeButton, completedIconObject, lockedObject,
                researchModel.level >= researchModel.staticModel.max_level, requiresResearch, _gameController.model.currentMoney >= price);
        }

        public void OnUpgradeButtonClick()
        {
            if (_clickCallback != null) _clickCallback(this);
        }

        protected virtual int GetLevelsToBuy()
        {
            // This is at least one, so a research at its maximum still yields 1. At level 95 of
            // 100 it is 5, and X10 mode then buys 5.
            int left = Mathf.Max(1, researchModel.staticModel.max_level - researchModel.level);
            switch (ResearchPopup.mode)
            {
                case ResearchPopup.eMode.X10:
                    return Mathf.Min(10, left);
                case ResearchPopup.eMode.MAX:
                    ResearchStaticModel staticModel = researchModel.staticModel;
                    int levels = 1;
                    // MAX mode keeps adding the next level's cost while the sum stays within
                    // current money. With price 10, multiplier 2, level 0, max 5 and money 35, it
                    // sums 10, then 10+20=30, then 70 breaks, so it returns 2. One level is
                    // returned even when it is unaffordable.
                    double total = GetPrice(1);
                    while (levels < left)
                    {
                        total += staticModel.price * System.Math.Pow(staticModel.price_multiplier, researchModel.level + levels);
                        if (total > _gameController.model.currentMoney) break;
                        levels++;
                    }
                    return levels;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Sums price times the multiplier raised to each level bought: from level 3, two levels at
        /// price 10 and multiplier 1.5 give 33.75 + 50.625 = 84.375.
        /// </summary>
        private double GetPrice(int levels)
        {
            ResearchStaticModel staticModel = researchModel.staticModel;
            double total = 0;
            for (int i = 0; i < levels; i++)
            {
                total += staticModel.price * System.Math.Pow(staticModel.price_multiplier, researchModel.level + i);
            }
            return total;
        }

        private void OnDisable()
        {
            _clickCallback = null;
        }
    }
}
