/*
 * Request payloads for an echo with a voice string, an in-app claim, and improving a dynamic item
 * at a given Time.
 */
namespace zaltanix.coreserver.calls
{
    public class CallEcho : WebCall<CallEcho>
    {
        public string voice;
    }

    public class CallClaimInapp : WebCall<CallClaimInapp>
    {
        public string inApp;
        public string tid;
    }

    public class CallImproveItem : WebCall<CallImproveItem>
    {
        public string DynamicItemId;
        public int Time;
    }
}
