/*
 * One day's cell in a daily reward strip. SetStaticQuest must be called before Show. Show fills
 * the label, the icon and the first reward amount, and shows the claimed mark when no quest was
 * set or when the quest is completed.
 */
namespace zaltanix.idlecats
{
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Base.Model.Quests;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;
	using Zenject;

	// A day the group no longer lists was claimed.
	public class DailyRewardWidget : MonoBehaviour
	{
		public TextMeshProUGUI dayLabel;
		public Image icon;
		public TextMeshProUGUI amountLabel;
		public GameObject claimedMark;

		[Inject]
		private IAssetProvider _assetProvider;

		private Quest _quest;
		private QuestStaticModel _staticQuest;

		public void SetQuest(Quest quest)
		{
			_quest = quest;
		}

		public void SetStaticQuest(QuestStaticModel staticQuest)
		{
			_staticQuest = staticQuest;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			dayLabel.text = Language.Get(_staticQuest.id, "QUESTS");
			icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_staticQuest.icon);
			// Only the first amount shows, with dots between thousands, so 1500 appears as
			// "1.500".
			amountLabel.text = _staticQuest.reward_amount[0].ToDotSeparated();
			claimedMark.SetActive(_quest == null || _quest.IsCompleted);
		}
	}
}
