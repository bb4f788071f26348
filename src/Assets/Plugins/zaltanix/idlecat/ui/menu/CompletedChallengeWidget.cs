/*
 * Shows one finished challenge group as a scroller cell: a localized name looked up by quest id
 * and an emblem sprite chosen by the quest's group tier. SetQuestStaticModel must be called before
 * every Show, because disabling the object clears the model.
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
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.ui;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using FuncesServer.DbLoaders;
using zaltanix.idlecatsserver.global;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;

namespace zaltanix.idlecats
{
	public class CompletedChallengeWidget : MonoBehaviour, IEnhancedScrollerCellView
	{
		public TextMeshProUGUI nameLabel;
		public Image rankIcon;
		[Inject]
		private IAssetProvider _assetProvider;

		public string cellIdentifier
		{
			// The identifier is fixed and assignments are ignored.
			get { return "COMPLETED"; }
			set { }
		}

		public int cellIndex { get; set; }
		public int dataIndex { get; set; }
		public bool active { get; set; }
		/// <summary>
		/// Set by the owner once dependencies have been injected into this instance, so injection
		/// runs only once per reused cell.
		/// </summary>
		public bool isInjected { get; set; }
		public QuestStaticModel questStaticModel { get; private set; }

		public void SetQuestStaticModel(QuestStaticModel newQuestStaticModel)
		{
			questStaticModel = newQuestStaticModel;
		}

		public void Show()
		{
			gameObject.SetActive(true);

			nameLabel.text = Language.Get(questStaticModel.id, "CHALLENGES");
			// The sprite name is the prefix plus group_tier; for example, tier 3 gives
			// icon_emblem_3.
			rankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_emblem_" + questStaticModel.group_tier);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs on Hide and on any other deactivation, dropping the model so a reused cell must be
		/// given a new one.
		/// </summary>
		private void OnDisable()
		{
			questStaticModel = null;
		}

		public void RefreshCellView()
		{
		}

	}
}
