/*
 * Progress state holding a template id and a current level.
 */
namespace Zaltanix.Core.Game.Base.Model.Progress
{
    public class ProgressDynamicModel
    {
        public string templateId;
        public int currentLevel;
    }
}
