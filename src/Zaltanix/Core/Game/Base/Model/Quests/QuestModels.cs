/*
 * Plain quest data. A dynamic quest's templateId selects its static model, and its completed flag
 * seeds Quest.IsCompleted. A dynamic group's quest ids are what QuestGroup.Quests turns into Quest
 * objects.
 */
namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestStaticModel
    {
        public string id;
        public string icon;
        public int group_id;
        public int group_tier;
        public string[] reward_resource;
        public int[] reward_amount;
        public double[] local_goal_values;
        public string local_reward_resource;
        public double local_reward_amount;
    }

    public class QuestGroupStaticModel
    {
        public int groups_count;
        public string[] quests;
    }

    public class QuestDynamicModel
    {
        public string templateId;
        public bool completed;
    }

    public class QuestGroupDynamicModel
    {
        public string[] quests;
    }
}
