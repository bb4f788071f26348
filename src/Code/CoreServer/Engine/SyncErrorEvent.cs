using Zaltanix.Messaging;

namespace zaltanix.corebase
{
    /// <summary>Notified when a call to the game's server fails: the client and the server are out of sync.</summary>
    public class SyncErrorEvent : IMessageBusEvent
    {
        public string call;
        public int errorCode;
    }
}
