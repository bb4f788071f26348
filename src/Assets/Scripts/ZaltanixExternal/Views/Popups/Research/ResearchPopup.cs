/*
 * Shows the research list of one farm with a large tab for that farm, small tabs for the other
 * farms and one mode tab per eMode value. The farm comes from SetFarmModel or, when none is set,
 * from the farm shown last. Refresh lays out the tabs and fills the scroller, restoring the scroll
 * position saved for the farm's type index. Clicking a small tab saves the scroll and switches
 * farm. The selected mode is static and carries over from one opening to the next.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlecats
{
    public class ResearchPopup : IdleCatsBasicPopup
    {
        public enum eMode
        {
            X1,
            X10,
            MAX
        }

        /// <summary>
        /// Static, so the chosen mode stays for later openings and can be read without a popup
        /// instance.
        /// </summary>
        public static eMode mode { get; private set; }

        public Image topFrame;
        public TabButton largeTabButton;
        public TabButton[] smallTabButtons;
        public ResearchModeTabButton[] modeTabButtons;
        public ResearchesScroller researchesScroller;

        [Inject]
        private GameController _gameController;

        [Inject]
        private FarmSystem _farmSystem;

        /// <summary>
        /// Normalized scroll positions keyed by farm type index; a missing key reads as 0.
        /// </summary>
        private readonly Dictionary<int, float> _scrollHistory = new Dictionary<int, float>();
        private FarmModel _farmModel;
        /// <summary>
        /// Type index of the farm shown last, used when the popup opens without a farm set.
        /// </summary>
        private int _lastFarmIndex;

        public void SetFarmModel(FarmModel farmModel)
        {
            _farmModel = farmModel;
        }

        public void ResetScrollHistory(int farmTypeIndex)
        {
            _scrollHistory.Remove(farmTypeIndex);
        }

        public void OnInAnimationStart()
        {
            // OnOutAnimationStart clears the farm, so each opening either has SetFarmModel called
            // first or falls back to the last farm.
            if (_farmModel == null) _farmModel = _farmSystem.GetModel(_lastFarmIndex);
            for (int i = 0; i < modeTabButtons.Length; i++)
            {
                // Each mode button's index is its position, which OnModeTabButtonClick casts back
                // to eMode, so the buttons must be in X1, X10, MAX order.
                modeTabButtons[i].SetIndex(i);
                modeTabButtons[i].SetRadioButtonCallback(OnModeTabButtonClick);
                modeTabButtons[i].Show();
            }
            SelectMode(mode);
            Refresh();
            // Refresh has shown one small tab per farm other than the current one, filling
            // positions 0 to Count-2; the rest are hidden. With 3 farms, small tabs 0 and 1 are
            // used and tabs from 2 onward are hidden.
            for (int i = _farmSystem.modelManager.models.Count - 1; i < smallTabButtons.Length; i++)
            {
                smallTabButtons[i].Hide();
            }
        }

        public void OnOutAnimationStart()
        {
            SaveScroll();
            researchesScroller.Hide();
            _farmModel = null;
        }

        private void Refresh()
        {
            int typeIndex = _farmModel.staticModel.type_index;
            _lastFarmIndex = typeIndex;
            largeTabButton.SetFarmModel(_farmModel);
            largeTabButton.SetIndex(typeIndex);
            largeTabButton.Show();
            // Moves the large tab among its siblings to the position given by its farm's type
            // index.
            largeTabButton.transform.SetSiblingIndex(typeIndex);
            // The top frame takes the large tab's frame color.
            topFrame.color = largeTabButton.frame.color;

            int smallIndex = 0;
            foreach (FarmModel farmModel in _farmSystem.modelManager.models)
            {
                // Farms are compared by id, and the current farm gets the large tab instead of a
                // small one.
                if (farmModel.id == _farmModel.id) continue;
                TabButton tabButton = smallTabButtons[smallIndex++];
                tabButton.SetRadioButtonCallback(OnTabButtonClick);
                tabButton.SetFarmModel(farmModel);
                tabButton.SetIndex(farmModel.staticModel.type_index);
                tabButton.Show();
            }

            float scroll;
            // TryGetValue leaves scroll at 0 for a farm that was never scrolled.
            _scrollHistory.TryGetValue(typeIndex, out scroll);
            researchesScroller.SetStartingScrollPosition(scroll);
            researchesScroller.SetFarmModel(_farmModel);
            researchesScroller.SetClickCallback(OnResearchCellViewClick);
            researchesScroller.Show();
        }

        private void SaveScroll()
        {
            // Nothing is saved when no farm is set.
            if (_farmModel != null) _scrollHistory[_farmModel.staticModel.type_index] = researchesScroller.enhancedScroller.NormalizedScrollPosition;
        }

        private void SelectMode(eMode newMode)
        {
            mode = newMode;
            for (int i = 0; i < modeTabButtons.Length; i++)
            {
                // Selects only the button at position (int)mode and deselects every other one.
                if (i == (int)mode) modeTabButtons[i].Select();
                else modeTabButtons[i].Deselect();
            }
        }

        //---------------------------------------
        // Buttons

        public void OnResearchCellViewClick(ResearchCellView researchCellView)
        {
            // Nothing happens when the research still requires another one or the money doesn't
            // cover the price. Otherwise the price is paid, the level rises by levelsToBuy and is
            // stored in the farm's researchLevels under the template id, and the farm system
            // updates that research type. Then the cell's price and the scroller's
            // required-research states are refreshed.
            GameModel gameModel = _gameController.model;
            if (researchCellView.requiresResearch || gameModel.currentMoney < researchCellView.price) return;

            gameModel.currentMoney -= researchCellView.price;
            ResearchModel research = researchCellView.researchModel;
            research.level += researchCellView.levelsToBuy;
            _farmModel.dynamicModel.researchLevels[research.templateId] = research.level;
            _farmSystem.RefreshResearch(_farmModel, research.type);

            researchCellView.ForceRefreshPrice();
            researchesScroller.RefreshResearchRequired();
        }

        private void OnModeTabButtonClick(RadioButton button)
        {
            SelectMode((eMode)button.index);
            researchesScroller.RefreshResearchPrices();
        }

        private void OnTabButtonClick(RadioButton button)
        {
            // The scroll must be saved before the farm changes, because SaveScroll keys it by the
            // current farm.
            SaveScroll();
            SetFarmModel(((TabButton)button).farmModel);
            Refresh();
        }
    }
}
