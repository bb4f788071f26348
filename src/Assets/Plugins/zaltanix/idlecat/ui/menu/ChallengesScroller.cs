/*
 * Builds a vertical list of challenge cells, one per quest group of the "CHALLENGES" quest group.
 * A group that still has a live quest gets a progress widget, and a group with none left gets a
 * compact completed cell. Show fills two parallel lists: cell types and, for each cell, an index
 * into either the live quest list or the template quest list. It then reloads the scroller, which
 * calls back into the delegate methods to size and build each visible cell. Hide clears that
 * state, and Update refreshes progress on visible challenge cells every frame.
 */
using zaltanix.coreserver.calls.quests;
using zaltanix.core.global;
using zaltanix.coreserver.global;
using zaltanix.corebase.global;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.CoreBase.Scenes;
using Zaltanix.Frameworks.CoreServerSystems;
using Zaltanix.Frameworks.CoreTime;
using Zaltanix.Frameworks.Systems;
using Zaltanix.Core.Game.Base.Contexts;
using Zaltanix.Core.Game.Base.DbLoaders;
using System.Collections.Generic;
using FuncesServer.Global;
using zaltanix.idlecats;
using UnityEngine;
using eSchema = zaltanix.RankedChallengeTournaments.DBLoader.eSchema;
using zaltanix.core.DBLoader;
using Zaltanix.Core.Game.Base.Ecs.Components;
using Zaltanix.Core.Game.Base.Model;
using Zaltanix.Core.Game.Base.Model.Templates;
using Zaltanix.Core.Game.Base.Systems.Factories;
using UnityEngine.UI;
using FuncesServer.DbLoaders;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.injection;
using Zenject;

namespace zaltanix.idlecats
{
    public class ChallengesScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public ChallengeWidget challengeWidgetPrefab;
        public CompletedChallengeWidget completedChallengeWidgetPrefab;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private QuestsGroupsWarehouse _questsGroupsWarehouse;
        /// <summary>
        /// Set by Show from the warehouse and cleared by Hide; the cell builders read both its live
        /// quest list and its template.
        /// </summary>
        private QuestGroup _questGroup;
        private ChallengeWidget.OnClaimChallenge _claimCallback;
        /// <summary>
        /// _cellTypes and _challengeIndexes hold one entry per quest group, in group order, and the
        /// scroller's dataIndex indexes both.
        /// </summary>
        private List<eCellType> _cellTypes = new List<eCellType>();
        /// <summary>
        /// For a CHALLENGE cell the entry indexes _questGroup.Data.quests; for a COMPLETED cell it
        /// indexes _questGroup.Template.quests.
        /// </summary>
        private List<int> _challengeIndexes = new List<int>();

        /// <summary>
        /// Returns the live list itself, not a copy; Show adds to it through this property.
        /// </summary>
        public List<eCellType> cellTypes
        {
            get { return _cellTypes; }
        }

        public void SetClaimCallback(ChallengeWidget.OnClaimChallenge newClaimCallback)
        {
            _claimCallback = newClaimCallback;
        }

        /// <summary>
        /// Show appends to the lists without clearing them, so Hide must run before Show is called
        /// again or the cells would repeat.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            // The delegate is set before ReloadData so the scroller asks this object for cell
            // counts, sizes and views.
            enhancedScroller.Delegate = this;
            _questGroup = _questsGroupsWarehouse.Find("CHALLENGES");
            QuestGroupStaticModel questGroupStaticModel = _questGroup.Template;

            for (int i = 0; i < questGroupStaticModel.groups_count; ++i)
            {
                //Ver si en el grupo existe un quest
                bool groupHasQuest = false;
                // The first live quest whose template group_id equals i is taken; later quests of
                // the same group are ignored.
                for(int j = 0; j < _questGroup.Data.quests.Length; ++j)
                {
                    string id = _questGroup.Data.quests[j];
                    Quest quest = _questGroup.Quests[id];
                    if (quest.Template.group_id == i)
                    {
                        groupHasQuest = true;
                        //Crear una celda de challenge
                        cellTypes.Add(eCellType.CHALLENGE);
                        _challengeIndexes.Add(j);
                        break;
                    }
                }

                if (groupHasQuest)
                    continue;

                //Si no hay quest, añadir una celda de challenge completado "genérico", que muestre el nombre de la última quest del grupo terminado
                cellTypes.Add(eCellType.COMPLETED);
                // Takes the last template quest whose group_id is not above i, meaning the one
                // just before the first quest of a later group. For example, group ids [0,0,1,1,2]
                // with i = 1 stop at j = 4 and give 3. With no later group, the default (the last
                // quest) stays.
                int challengeIndex = _questGroup.Template.quests.Length - 1;
                for(int j = 0; j < _questGroup.Template.quests.Length; ++j)
                {
                    string id = _questGroup.Template.quests[j];
                    QuestStaticModel questStaticModel = _gameStaticModel.GetQuest(id);
                    if(questStaticModel.group_id > i)
                    {
                        challengeIndex = j - 1;
                        break;
                    }
                }
                _challengeIndexes.Add(challengeIndex);
            }


            // Rebuilds the visible cells from the lists filled above.
            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _cellTypes.Clear();
            _challengeIndexes.Clear();
            _questGroup = null;
            _claimCallback = null;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return cellTypes.Count;
        }

        /// <summary>
        /// Fixed heights per cell type; a type not in the switch gets zero.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            eCellType cellType = cellTypes[dataIndex];
            switch (cellType)
            {
                case eCellType.CHALLENGE:
                    return 842;

                case eCellType.COMPLETED:
                    return 220;

                default:
                    return 0;
            }
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            eCellType cellType = cellTypes[dataIndex];
            // Stays null for a cell type with no case.
            IEnhancedScrollerCellView cell = null;
            switch (cellType)
            {
                case eCellType.CHALLENGE:
                    cell = GetChallengeWidget(scroller, dataIndex, cellIndex);
                    break;

                case eCellType.COMPLETED:
                    cell = GetCompletedChallengeWidget(scroller, dataIndex, cellIndex);
                    break;
            }
            return cell;
        }

        private IEnhancedScrollerCellView GetChallengeWidget(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller returns a view built from this prefab, possibly reused, so injection is
            // done once per instance and remembered in isInjected. It is skipped while
            // InjectionSystem.Zenject is null.
            ChallengeWidget widget = (ChallengeWidget)scroller.GetCellView(challengeWidgetPrefab);
            if(!widget.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(widget.gameObject);
                widget.isInjected = true;
            }

            // For this cell type the stored index points into the live quest list.
            int groupIndex = _challengeIndexes[dataIndex];
            string questId = _questGroup.Data.quests[groupIndex];
            Quest quest = _questGroup.Quests[questId];

            widget.name = "Cell " + dataIndex.ToString();
            widget.dataIndex = dataIndex;
            widget.cellIndex = cellIndex;
            widget.SetQuestGroup(_questGroup);
            widget.SetQuestModel(quest);
            widget.SetClaimCallback(_claimCallback);
            widget.Show();
            return widget;
        }

        private IEnhancedScrollerCellView GetCompletedChallengeWidget(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            CompletedChallengeWidget widget = (CompletedChallengeWidget)scroller.GetCellView(completedChallengeWidgetPrefab);
            if (!widget.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(widget.gameObject);
                widget.isInjected = true;
            }

            int groupIndex = _challengeIndexes[dataIndex];
            // For this cell type the stored index points into the template list, since the group
            // has no live quest left.
            string questId = _questGroup.Template.quests[groupIndex];
            QuestStaticModel questStaticModel = _gameStaticModel.GetQuest(questId);

            widget.name = "Cell " + dataIndex.ToString();
            widget.dataIndex = dataIndex;
            widget.cellIndex = cellIndex;
            widget.SetQuestStaticModel(questStaticModel);
            widget.Show();
            return widget;
        }

        /// <summary>
        /// Each frame only the visible CHALLENGE cells refresh their progress; COMPLETED cells are
        /// skipped.
        /// </summary>
        private void Update()
        {
            //Actualizar los pocentajes
            for (int i = 0; i < enhancedScroller.activeCellViews.Count; ++i)
            {
                IEnhancedScrollerCellView activeCellView = enhancedScroller.activeCellViews[i];
                eCellType cellType = cellTypes[activeCellView.dataIndex];
                if (cellType != eCellType.CHALLENGE)
                    continue;

                ChallengeWidget challengeWidget = (ChallengeWidget)activeCellView;
                challengeWidget.RefreshProgress();
            }
        }

        public enum eCellType
        {
            CHALLENGE,
            COMPLETED,
        }
    }
}
