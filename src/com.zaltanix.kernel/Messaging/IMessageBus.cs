using System;

namespace Zaltanix.Messaging
{
    public interface IMessageBusEvent { }

    public interface IMessageBus
    {
        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void Notify<T>(T busEvent) where T : IMessageBusEvent;
    }

    /// <summary>A bus that also lets its clients listen to the events notified on any bus of the game.</summary>
    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
        void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
