/*
 * Bus message carrying a failed call's type name and its error code.
 */
using Zaltanix.Messaging;

namespace zaltanix.corebase
{
    public class SyncErrorEvent : IMessageBusEvent
    {
        public string call;
        public int errorCode;
    }
}
