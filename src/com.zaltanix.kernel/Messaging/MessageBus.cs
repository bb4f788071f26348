/*
 * Keeps handler lists per event type and, on Notify, calls those registered for the event's
 * runtime type in subscription order.
 */
using System;
using System.Collections.Generic;

namespace Zaltanix.Messaging
{
    // One bus for the scene, so it is also the global bus.
    public class MessageBus : IMessageBusGlobalSubscriber
    {
        private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _handlers = new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        //---------------------------------------
        // Public Methods

        public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            List<Action<IMessageBusEvent>> handlers;
            if (!_handlers.TryGetValue(typeof(T), out handlers))
            {
                handlers = _handlers[typeof(T)] = new List<Action<IMessageBusEvent>>();
            }
            // No check for duplicates: a handler added twice is called twice per event.
            handlers.Add(handler);
        }

        public void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            Subscribe<T>(handler);
        }

        public void Notify<T>(T busEvent) where T : IMessageBusEvent
        {
            List<Action<IMessageBusEvent>> handlers;
            // Matches the exact runtime type, not T or base types: a handler subscribed for a base
            // event type is not called for a derived one.
            if (_handlers.TryGetValue(busEvent.GetType(), out handlers))
            {
                // Iterates a copy, so a handler that subscribes during Notify is called only from
                // the next Notify.
                foreach (Action<IMessageBusEvent> handler in handlers.ToArray())
                {
                    handler(busEvent);
                }
            }
        }
    }
}
