/*
 * In-app purchase and in-game request payloads.
 */
namespace zaltanix.coreserver.calls.inapp
{
    public class CallInApp : WebCall<CallInApp>
    {
        public string inApp;
        public string tid;
        /// <summary>
        /// Newtonsoft.Json leaves this field out of the JSON it writes and never fills it when
        /// reading.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public int result;
    }

    public class CallTestTid : WebCall<CallTestTid>
    {
        public string tid;
        public bool v;
    }

    public class CallInGame : WebCall<CallInGame>
    {
        public string inGame;
    }
}
