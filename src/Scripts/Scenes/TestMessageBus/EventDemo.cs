/*
 * A message bus event type that carries no data.
 */
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    public class EventDemo : IMessageBusEvent { }
}
