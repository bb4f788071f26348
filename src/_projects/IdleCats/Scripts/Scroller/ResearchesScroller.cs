/*
 * Feeds a recycling scroller with a flat list of rows built from one farm's researches: a tier
 * header row whenever the tier rises, followed by one research or manager-unlock row per research.
 * Callers set the farm model, click callback and starting position, then call Show. Show builds
 * the row lists and reloads the scroller, which then calls back for the row count, row heights and
 * views. Each frame, Update refreshes the visible rows, and it re-evaluates tier state only when
 * the farm's research level count changes. Hide drops the farm model, which makes Update return
 * early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using zaltanix.injection;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace zaltanix.idlecats
{
    public class ResearchesScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Row kinds; each kind selects its own prefab, height and refresh calls.
        /// </summary>
        public enum eCellType
        {
            TIER,
            RESEARCH,
            MANAGER_RESEARCH
        }

        public EnhancedScroller enhancedScroller;
        public ResearchCellView researchCellViewPrefab;
        public ManagerResearchCellView managerResearchCellViewPrefab;
        public ResearchTierCellView researchTierCellViewPrefab;

        /// <summary>
        /// Returns the same list instance as _cellTypes, so clearing through this property clears
        /// the backing list.
        /// </summary>
        public List<eCellType> cellTypes { get { return _cellTypes; } }

        [Inject]
        private GameController _gameController;
        [Inject]
        private GameStaticModel _gameStaticModel;

        private ResearchCellView.OnResearchCellViewClick _clickCallback;
        private FarmModel _farmModel;
        /// <summary>
        /// Snapshot of the farm's research level count, compared in Update to detect a level
        /// change.
        /// </summary>
        private int _previousResearchLevelsCount;
        private float _startingScrollPosition;
        private List<eCellType> _cellTypes = new List<eCellType>();
        /// <summary>
        /// Runs parallel to _cellTypes. For research and manager rows it holds an index into the
        /// farm's researches; for tier rows it holds the tier number itself.
        /// </summary>
        private List<int> _researchIndexes = new List<int>();

        public void SetStartingScrollPosition(float newStartingScrollPosition)
        {
            _startingScrollPosition = newStartingScrollPosition;
        }

        public void SetFarmModel(FarmModel farmModel)
        {
            _farmModel = farmModel;
        }

        public void SetClickCallback(ResearchCellView.OnResearchCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;

            cellTypes.Clear();
            _researchIndexes.Clear();
            // This starts at 0, so the first research with tier 1 or more gets a header, while
            // tier-0 researches get none. Headers are added only when the tier goes up, so the
            // researches are expected in ascending tier order. For example, tiers 1,1,2 give
            // TIER(1), RESEARCH(0), RESEARCH(1), TIER(2), RESEARCH(2), with the numbers being the
            // _researchIndexes entries.
            int currentTier = 0;
            for (int i = 0; i < _farmModel.researches.Count; i++)
            {
                ResearchModel researchModel = _farmModel.researches[i];
                if (researchModel.tier > currentTier)
                {
                    _cellTypes.Add(eCellType.TIER);
                    _researchIndexes.Add(researchModel.tier);
                    currentTier = researchModel.tier;
                }

                // Researches with this template id get the taller manager row; every other
                // research gets the standard research row.
                if (researchModel.templateId == "UNLOCK_MANAGER")
                {
                    _cellTypes.Add(eCellType.MANAGER_RESEARCH);
                    _researchIndexes.Add(i);
                }
                else
                {
                    _cellTypes.Add(eCellType.RESEARCH);
                    _researchIndexes.Add(i);
                }
            }

            // Taken after the rows are built, so the first Update does not treat the current count
            // as a change.
            _previousResearchLevelsCount = _farmModel.researchLevelsCount;

            enhancedScroller.ReloadData(_startingScrollPosition);
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            _clickCallback = null;
            _farmModel = null;
            _cellTypes.Clear();
        }

        private void Update()
        {
            // This is null before a farm model is set and after Hide, so nothing is refreshed
            // while hidden.
            if (_farmModel == null)
            {
                return;
            }

            // Tier state is re-evaluated only when the research level count changes, not every
            // frame. Only visible cells are touched, because off-screen rows are set up fresh in
            // GetCellView when they scroll in.
            if (_previousResearchLevelsCount != _farmModel.researchLevelsCount)
            {
                _previousResearchLevelsCount = _farmModel.researchLevelsCount;
                for (int i = 0; i < enhancedScroller.activeCellViews.Count; i++)
                {
                    IEnhancedScrollerCellView cell = enhancedScroller.activeCellViews[i];
                    // The cast relies on the view's dataIndex pointing at a row of the matching
                    // kind, which GetCellView establishes by choosing the prefab from the same
                    // list.
                    switch (_cellTypes[cell.dataIndex])
                    {
                        case eCellType.MANAGER_RESEARCH:
                            ManagerResearchCellView managerCellView = (ManagerResearchCellView)cell;
                            managerCellView.RefreshTierState();
                            break;
                        case eCellType.RESEARCH:
                            ResearchCellView cellView = (ResearchCellView)cell;
                            cellView.RefreshTierState();
                            break;
                        case eCellType.TIER:
                            ResearchTierCellView tierCellView = (ResearchTierCellView)cell;
                            tierCellView.RefreshTierState();
                            break;
                    }
                }
            }

            //check prices
            for (int i = 0; i < enhancedScroller.activeCellViews.Count; i++)
            {
                // This pass runs every frame for each visible row, unlike the tier pass above;
                // tier headers need nothing here.
                IEnhancedScrollerCellView cell = enhancedScroller.activeCellViews[i];
                switch (_cellTypes[cell.dataIndex])
                {
                    case eCellType.MANAGER_RESEARCH:
                        ManagerResearchCellView managerCellView = (ManagerResearchCellView)cell;
                        managerCellView.RefreshButton();
                        break;
                    case eCellType.RESEARCH:
                        ResearchCellView cellView = (ResearchCellView)cell;
                        // When RefreshPrice returns false, the button is refreshed on its own;
                        // when it returns true, RefreshButton is not called for this row this
                        // frame.
                        bool isPriceRefreshed = cellView.RefreshPrice();
                        if (!isPriceRefreshed)
                        {
                            cellView.RefreshButton();
                        }
                        break;
                    case eCellType.TIER:
                        //nothing
                        break;
                }
            }
        }

        #region EnhancedScroller Handlers
        /// <summary>
        /// One scroller cell per entry in the row list built by Show.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _cellTypes.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Fixed heights per row kind. The 0 fallback is reached only for a value outside the
            // three enum members.
            eCellType cellType = _cellTypes[dataIndex];
            switch (cellType)
            {
                case eCellType.MANAGER_RESEARCH:
                    return 313.61f;
                case eCellType.RESEARCH:
                    return 212f;
                case eCellType.TIER:
                    return 80f;
            }

            return 0;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Dispatches to one builder per row kind. Each builder pulls a recycled view for its
            // prefab from the scroller, so a view may arrive still carrying an earlier row's data,
            // and all its fields are set again.
            eCellType cellType = _cellTypes[dataIndex];
            IEnhancedScrollerCellView cellView = null;
            switch (cellType)
            {
                case eCellType.MANAGER_RESEARCH:
                    cellView = GetManagerResearchCellView(scroller, dataIndex, cellIndex);
                    break;
                case eCellType.RESEARCH:
                    cellView = GetResearchCellView(scroller, dataIndex, cellIndex);
                    break;
                case eCellType.TIER:
                    cellView = GetResearchTierCellView(scroller, dataIndex, cellIndex);
                    break;
            }

            return cellView;
        }

        private IEnhancedScrollerCellView GetResearchCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            ResearchCellView cellView = (ResearchCellView)scroller.GetCellView(researchCellViewPrefab);
            // Recycled views are injected once per instance, tracked by isInjected. While the
            // global container is null, injection is skipped and tried again the next time that
            // view is reused.
            if (!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }
            int researchModelIndex = _researchIndexes[dataIndex];
            ResearchModel researchModel = _farmModel.researches[researchModelIndex];
            // Tier static data is keyed by the tier number as a string; for example, tier 2 looks
            // up "2".
            ResearchTierStaticModel researchTierStaticModel = _gameStaticModel.GetResearchTier(researchModel.tier.ToString());

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetClickCallback(_clickCallback);
            cellView.SetFarmModel(_farmModel);
            cellView.SetResearchTierStaticModel(researchTierStaticModel);
            cellView.SetResearchModel(researchModel);
            cellView.Show();

            return cellView;
        }

        private IEnhancedScrollerCellView GetManagerResearchCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Same setup as a standard research row but with the manager prefab; both builders use
            // the same index mapping into the farm's researches.
            ManagerResearchCellView cellView = (ManagerResearchCellView)scroller.GetCellView(managerResearchCellViewPrefab);
            if (!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }
            int researchModelIndex = _researchIndexes[dataIndex];
            ResearchModel researchModel = _farmModel.researches[researchModelIndex];
            ResearchTierStaticModel researchTierStaticModel = _gameStaticModel.GetResearchTier(researchModel.tier.ToString());

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetClickCallback(_clickCallback);
            cellView.SetFarmModel(_farmModel);
            cellView.SetResearchTierStaticModel(researchTierStaticModel);
            cellView.SetResearchModel(researchModel);
            cellView.Show();

            return cellView;
        }

        private IEnhancedScrollerCellView GetResearchTierCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            ResearchTierCellView cellView = (ResearchTierCellView)scroller.GetCellView(researchTierCellViewPrefab);
            if (!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }
            // For tier rows the parallel list holds the tier number, not a research index, so it
            // goes straight into the static lookup.
            int researchTierValue = _researchIndexes[dataIndex];
            ResearchTierStaticModel researchTierStaticModel = _gameStaticModel.GetResearchTier(researchTierValue.ToString());

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetClickCallback(_clickCallback);
            cellView.SetFarmModel(_farmModel);
            cellView.SetResearchTierStaticModel(researchTierStaticModel);
            // Tier rows get no research model, only the tier's static data, the farm model and the
            // click callback.
            cellView.Show();

            return cellView;
        }
        #endregion

        /// <summary>
        /// Forces a price refresh on visible standard research rows only. Manager and tier rows are
        /// skipped, and off-screen rows are set up when they are next built.
        /// </summary>
        public void RefreshResearchPrices()
        {
            for (int i = 0; i < enhancedScroller.activeCellViews.Count; i++)
            {
                IEnhancedScrollerCellView cell = enhancedScroller.activeCellViews[i];
                eCellType cellType = _cellTypes[cell.dataIndex];
                if (cellType == eCellType.RESEARCH)
                {
                    ResearchCellView cellView = (ResearchCellView)cell;
                    cellView.ForceRefreshPrice();
                }
            }
        }

        /// <summary>
        /// Refreshes the button of visible standard research rows whose requiresResearch flag is
        /// set, leaving all other rows unchanged.
        /// </summary>
        public void RefreshResearchRequired()
        {
            for (int i = 0; i < enhancedScroller.activeCellViews.Count; i++)
            {
                IEnhancedScrollerCellView cell = enhancedScroller.activeCellViews[i];
                eCellType cellType = _cellTypes[cell.dataIndex];
                if (cellType == eCellType.RESEARCH)
                {
                    ResearchCellView cellView = (ResearchCellView)cell;
                    if (cellView.requiresResearch)
                    {
                        cellView.RefreshButton();
                    }
                }
            }
        }
    }
}
