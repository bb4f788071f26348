/*
 * Request payload recording the player's current level in a chapter.
 */
namespace zaltanix.coreserver.calls.progress
{
    public class CallProgressSet : WebCall<CallProgressSet>
    {
        public string chapter;
        public int currentLevel;
    }
}
