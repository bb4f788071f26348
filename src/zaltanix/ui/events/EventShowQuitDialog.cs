/*
 * An empty message-bus event asking for the quit dialog.
 */
using Zaltanix.Messaging;

namespace zaltanix.ui.events
{
    public class EventShowQuitDialog : IMessageBusEvent { }
}
