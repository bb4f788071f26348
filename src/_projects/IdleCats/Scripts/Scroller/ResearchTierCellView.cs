/*
 * A scroller cell that shows a research tier's number and how many more research levels the farm
 * still needs to reach it. Callers must set the farm model and the tier static model before
 * calling Show. Show builds the tier label from the tier id and then works out the remaining
 * count. RefreshTierState can be called again later to update that count. Once the object is
 * disabled, OnDisable clears both models, so they must be set again before the next Show.
 */
using TMPro;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.idlecats
{
    public class ResearchTierCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        public TextMeshProUGUI tierLabel;
        public TextMeshProUGUI researchRequiredLabel;
        public GameObject researchRequiredWidget;

        /// <summary>
        /// The identifier is fixed and the setter ignores any value assigned to it.
        /// </summary>
        public string cellIdentifier { get { return "TIER"; } set { } }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
        public FarmModel farmModel { get; private set; }
        public ResearchTierStaticModel researchTierStaticModel { get; private set; }

        private ResearchCellView.OnResearchCellViewClick _clickCallback;

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void SetResearchTierStaticModel(ResearchTierStaticModel newResearchTierStaticModel)
        {
            researchTierStaticModel = newResearchTierStaticModel;
        }

        public void SetClickCallback(ResearchCellView.OnResearchCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            tierLabel.text = string.Format(Language.Get("UI_RESEARCH_TIER_CELL_VIEW_TIER", "UI"), researchTierStaticModel.id);
            RefreshTierState();
        }

        public void RefreshTierState()
        {
            // For example, a tier that needs 12 and a farm with 9 leaves 3, so the widget shows
            // "3". At 12 or more the result is zero or negative, so the widget is hidden.
            int researchRequired = researchTierStaticModel.required_researches - farmModel.researchLevelsCount;
            if (researchRequired > 0)
            {
                researchRequiredLabel.text = ExtensionMethods.IntExtensions.ToDotSeparated(researchRequired);
                researchRequiredWidget.SetActive(true);
            }
            else
            {
                researchRequiredWidget.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void RefreshCellView()
        {
            //do nothing
        }

        private void OnDisable()
        {
            _clickCallback = null;
            farmModel = null;
            researchTierStaticModel = null;
        }
    }
}
