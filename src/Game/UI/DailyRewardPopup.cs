/*
 * Shows the daily reward popup. On open it finds the group with the DAILY_QUEST id and fills one
 * widget per static quest step from the player's quest data. The first quest in the group's data
 * is shown as today's reward. Claiming goes through the quests system with success and failure
 * callbacks, and a flag blocks repeat clicks until one of them runs. Gems in the main menu are
 * locked before a gems claim and unlocked on failure. On success the reward is shown by a flying
 * widget or a particle effect before the popup hides.
 */
namespace zaltanix.idlecats
{
	using System;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Base.Model.Quests;
	using Zaltanix.Core.Game.Base.Systems;
	using Zaltanix.Frameworks.Quests.Warehouses;
	using zaltanix.coreserver.calls.gachas;
	using zaltanix.coreserver.calls.quests;
	using zaltanix.coreserver.gachas;
	using zaltanix.corebase.user;
	using zaltanix.ui;
	using Zenject;

	public class DailyRewardPopup : IdleCatsBasicPopup
	{
		public DailyRewardWidget[] rewardWidgets;
		public Image rewardIcon;
		public TextMeshProUGUI dayLabel;
		public TextMeshProUGUI gemsLabel;
		public TextMeshProUGUI typeLabel;
		public TextMeshProUGUI nameLabel;

		[Inject]
		private QuestsGroupsWarehouse _questsGroupsWarehouse;

		[Inject]
		private QuestsSystem _questsSystem;

		[Inject]
		private MenuProvider _menuProvider;

		[Inject]
		private MusicSystem _musicSystem;

		[Inject]
		private GameStaticModel _gameStaticModel;

		[Inject]
		private IAssetProvider _assetProvider;

		[Inject] 
		private GameController _gameController;

		[Inject] 
		private FarmSystem _farmSystem;

		public const string dailyRewardsID = "DAILY_QUEST";
		private QuestGroup _dailyRewardsGroup;
		private Quest _questToClaim;
		/// <summary>
		/// Set by OnClaimQuestClick and cleared on open and in both claim callbacks, so only one
		/// Claim call is in flight at a time.
		/// </summary>
		private bool claiming;

		public void OnInAnimationStart()
		{
			this.claiming = false;
			// Refresh and RefreshTodayQuest read this group's Data and Quests, so it must be
			// fetched before they run.
			this._dailyRewardsGroup = this._questsGroupsWarehouse.Find(dailyRewardsID);
			this.Refresh();
		}

		private void Refresh()
		{
			var questGroupStaticModel = this._gameStaticModel.GetQuestGroup(dailyRewardsID);
			// Steps follow the static group's order. Each step is matched by template id against
			// the player's quests, and a step with no match gives its widget a null quest.
			for (var index = 0; index < questGroupStaticModel.quests.Length; index++)
			{
				var step = questGroupStaticModel.quests[index];
				var staticModel = this._gameStaticModel.GetQuest(step);
				Quest dailyRewardGroupData = null;
				for (var j = 0; j < this._dailyRewardsGroup.Data.quests.Length; j++)
				{
					var id = this._dailyRewardsGroup.Data.quests[j];
					var quest = this._dailyRewardsGroup.Quests[id];

					if (quest.Template.id.Equals(step))
					{
						dailyRewardGroupData = quest;
						// A match at any position but the first is marked not completed, so only
						// the quest at position 0 keeps its stored state. For example, a match
						// found at j = 2 shows as not completed.
						if (j > 0)
						{
							dailyRewardGroupData.IsCompleted = false;
						}

						break;
					}
				}
				
				// Steps beyond the number of widgets are still looked up but not shown.
				if (index < this.rewardWidgets.Length)
				{
					var rewardWidget = this.rewardWidgets[index];
					rewardWidget.SetQuest(dailyRewardGroupData);
					rewardWidget.SetStaticQuest(staticModel);
					rewardWidget.Show();
				}
			}

			this.RefreshTodayQuest();
		}

		private void RefreshTodayQuest()
		{
			// Today's quest is the first id in the group's data, the same entry whose IsCompleted
			// Refresh leaves unchanged.
			var step = this._dailyRewardsGroup.Data.quests[0];
			var quest = this._dailyRewardsGroup.Quests[step];
			this._questToClaim = quest;

			var staticModel = quest.Template;

			this.dayLabel.text = Language.Get(staticModel.id, "QUESTS");
			var rewardType = staticModel.reward_resource[0];
			// With no reward resource, the name and type labels are shown. Otherwise only the gems
			// label is shown. Both branches format their text with the first reward amount.
			if (string.IsNullOrEmpty(rewardType) || rewardType == "none")
			{
				this.gemsLabel.gameObject.SetActive(false);
				this.nameLabel.gameObject.SetActive(true);
				this.nameLabel.text = string.Format(Language.Get(staticModel.id + "_DESC", "QUESTS"), staticModel.reward_amount[0]);
				this.typeLabel.text = string.Format(Language.Get(staticModel.id + "_TYPE", "QUESTS"), staticModel.reward_amount[0]);
			}
			else
			{
				this.nameLabel.gameObject.SetActive(false);
				this.gemsLabel.gameObject.SetActive(true);
				this.gemsLabel.text = string.Format(Language.Get(staticModel.id + "_DESC", "QUESTS"), staticModel.reward_amount[0]);
			}

			rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon);
		}

		public void OnOutAnimationStart()
		{
		}

		public void OnClaimQuestClick()
		{
			if(claiming) return;
			claiming = true;
			// Only the first reward resource decides whether gems are locked.
			var rewardType = this._questToClaim.Template.reward_resource[0];
			if (rewardType == "gems")
			{
				var mainMenu = this._menuProvider.GetMenuNow<MainMenu>("MainMenu");
				mainMenu.LockGems();
			}
			this._questsSystem.Claim(this._dailyRewardsGroup, this._questToClaim, this.OnClaimedOk, this.OnClaimedFail);
		}
		
		private void OnClaimedOk(CallQuestsClaim _call) {
			string rewardType = this._questToClaim.Template.reward_resource[0];
			// A gacha prize takes precedence over the resource type, and only the first prize is
			// used. Any prize that is not a booster is treated as a research whose template id is
			// its json.
			if(_call.questGachaReward != null && _call.questGachaReward.gacha != null && _call.questGachaReward.gacha.Count > 0)
			{
				GachaPrizesModel prize = _call.questGachaReward.gacha[0];
				
				if(prize.Type == GachaType.BOOSTER) {
					MainMenu menu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
					menu.RefreshBoosterInventoryNotificationIcon();

					FlyingResourceWidget flyingWidget = WidgetPool.instance.getObject("FlyingBoosterWidget", true).GetComponent<FlyingResourceWidget>();
					flyingWidget.Init(this.transform.position);

					Hide();
				}
				else {
					_gameController.RefreshPremiumResearches();

					//start FX at research location
					ResearchModel researchModel = _gameController.model.GetResearchByTemplateId(prize.json);
					RefreshResearches(researchModel);
					
					Hide();

					UIPooledParticle spawnFxGo = WidgetPool.instance.getObject("FX_SpawnEpic", true).GetComponent<UIPooledParticle>();
					spawnFxGo.transform.position = this.transform.position;
					spawnFxGo.effect.Play();

					this._musicSystem.PlayUISound("ui_win_resource", string.Empty);
				}
			}
			else if(rewardType == "gems")
			{
				FlyingResourceWidget flyingWidget = WidgetPool.instance.getObject("FlyingGemsWidget", true).GetComponent<FlyingResourceWidget>();
				flyingWidget.Init(this.transform.position);
				
				Hide();
			}

			claiming = false;
		}

		/// <summary>
		/// Gems are unlocked on any failure, even for claims that never locked them.
		/// </summary>
		private void OnClaimedFail(CallQuestsClaim _call) {
			claiming = false;
			MainMenu menu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
			menu.UnlockGems();
			Hide();
		} 

		public override void OnPopupBackgroundClick()
		{
			// Do nothing
		}
		
		public override void OnNativeBackButtonClick()
		{
			NativeBackButtonController.ShowQuitAlert();
		}
		
		private void RefreshResearches (ResearchModel researchModel)
		{
			// With no research model, no farm is refreshed.
			if(researchModel == null)
			{
				return;
			}
            
			ResearchStaticModel.eResearchType type = researchModel.type;

			// Refreshes this research type on every farm model.
			for (int j = 0; j < this._farmSystem.modelManager.models.Count; j++)
			{
				FarmModel farmModel = this._farmSystem.modelManager.models[j];
				_farmSystem.RefreshResearch(farmModel, type);
			}
		}
	}
}
