namespace zaltanix.coreserver.calls
{
    public class CallEcho : WebCall<CallEcho>
    {
        public string voice;
    }

    /// <summary>Claims an in-app bought at the store: the server grants it once the store has it paid.</summary>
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
