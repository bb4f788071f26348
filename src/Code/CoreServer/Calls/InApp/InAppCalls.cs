namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>Buys an in-app: granted by the server only when the store has the purchase paid; tid is its transaction.</summary>
    public class CallInApp : WebCall<CallInApp>
    {
        public string inApp;
        public string tid;
        [Newtonsoft.Json.JsonIgnore] public int result;
    }

    /// <summary>Asks the server whether a transaction id is valid (v).</summary>
    public class CallTestTid : WebCall<CallTestTid>
    {
        public string tid;
        public bool v;
    }

    /// <summary>Buys an in-game pack with the resources of the player.</summary>
    public class CallInGame : WebCall<CallInGame>
    {
        public string inGame;
    }
}
