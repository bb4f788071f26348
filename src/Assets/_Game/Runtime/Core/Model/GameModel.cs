/*
 * Holds the player's plain game state as public fields: money totals, silos, tutorial steps,
 * booster end times, video power-up state, quests and prestige count. The booster and tutorial
 * lookups return -1 for an unknown key. Tutorial progress only moves forward, and it stops
 * changing once it equals GameController.TUTORIAL_DONE.
 */
using Zaltanix.Core.Game.Progress.LocalQuests;
using Zaltanix.codilog;
using Zaltanix.Core.Game.Base.Model.Quests;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlecats
{
	public class GameModel
	{
		public int timestamp;

		public List<ResearchModel> premiumResearches = new List<ResearchModel>();

		public double currentMoney;
		public double moneyEarnings;
		public double baseMoneyEarnings;
		public double totalMoneyEarned;

		public SilosModel silos;
		
		public Dictionary<string, int> tutorialProgress = new Dictionary<string, int>();

		public double infinitySeeds;
		public float infinitySeedBonus;

		public int finishVideoPowerUpTimestamp;
		public bool videoPrizeToCollect;

        public bool multiFarmTap;

        public int holdPlants;

        public float siloDurationIncrease;

        public int videoPowerUpTimeIncrease;
        public int maxVideoPowerUpTimeIncrease;
        public float infinitySeedBonusIncrease;
        public float infinitySeedEarnedMultiplier;

        public float crowRewardBonusMultiplier;

        public Dictionary<BoosterStaticModel.eBoosterId, int> boosterEndTimestamps = new Dictionary<BoosterStaticModel.eBoosterId, int>();

        public int dronesCaught;
        public LocalQuestModel currentLocalQuest;
        public Quest currentQuest;
        public LocalQuestModel currentLocalChallenge;
        public Quest currentChallenge;
        public Dictionary<int, LocalQuestModel> currentLocalChallenges = new Dictionary<int, LocalQuestModel>();

        public int prestigeDoneCount;

        //---------------------------------------
        // Public Methods

        public void AddMoney( double moneyAdded )
		{
			// Both the spendable balance and the lifetime total grow by the same amount, so
			// totalMoneyEarned is unaffected by later spending from currentMoney.
			currentMoney += moneyAdded;
            totalMoneyEarned += moneyAdded;
        }

        public int GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId id)
        {
            if (boosterEndTimestamps.ContainsKey(id))
            {
                return boosterEndTimestamps[id];
            }
            // -1 is the sentinel for a booster with no recorded end time.
            return -1;
        }

        public int GetTutorialProgress( string tutorialId )
		{
			if ( tutorialProgress.ContainsKey( tutorialId ) )
			{
				return tutorialProgress[ tutorialId ];
			}
			// -1 means this tutorial has never been recorded.
			return -1;
		}
		
		public void SetTutorialProgress( string tutorialId, int progress )
		{
			// An unknown id is stored as given. A known id changes only when it is not yet
			// TUTORIAL_DONE and the new value is higher: with 2 stored, passing 5 stores 5 and
			// passing 1 keeps 2.
			if ( tutorialProgress.ContainsKey( tutorialId ) )
			{
				int currentProgress = tutorialProgress[ tutorialId ];
				if ( currentProgress != GameController.TUTORIAL_DONE )
                {
					if ( progress > currentProgress )
                    {
						tutorialProgress[ tutorialId ] = progress;
					}
                }
			}
			else
            {
				tutorialProgress.Add( tutorialId, progress );
			}
		}

        public ResearchModel GetResearchByTemplateId(string templateId)
        {
            // This is a linear scan of the list that returns the first research whose templateId
            // matches, or null when none does.
            for (int i = 0; i < premiumResearches.Count; i++)
            {
                var research = premiumResearches[i];
                if (research.templateId == templateId)
                    return research;
            }
            return null;
        }
    }
}
