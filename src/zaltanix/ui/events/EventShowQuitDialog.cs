using Zaltanix.Messaging;

namespace zaltanix.ui.events
{
    /// <summary>Asks for the dialog that confirms quitting the game (native back button on the main menu).</summary>
    public class EventShowQuitDialog : IMessageBusEvent { }
}
