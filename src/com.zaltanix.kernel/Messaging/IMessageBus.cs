/*
 * Event bus contract keyed by event type; handlers receive the base event interface and must cast,
 * and the global variant adds a separate subscribe call.
 */
using System;

namespace Zaltanix.Messaging
{
    public interface IMessageBusEvent { }

    public interface IMessageBus
    {
        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void Notify<T>(T busEvent) where T : IMessageBusEvent;
    }

    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
        void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
