/*
 * Keeps items by id and defers their setup. Register stores an item and queues it. ResolvePending
 * later calls Resolve on each queued item that implements IResolvable. RegisterAndResolve stores
 * and resolves at once without queueing. Find returns the type's default value for an unknown id.
 */
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    public interface IResolvable
    {
        void Resolve();
    }

    public interface IWarehouse<T>
    {
        void Register(string id, T item);
        void RegisterAndResolve(string id, T item);
        void Unregister(string id);
        T Find(string id);
        void ResolvePending();
    }

    public class Warehouse<T> : IWarehouse<T>
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();
        private readonly List<T> _pending = new List<T>();

        //---------------------------------------
        // Public Methods

        public void Register(string id, T item)
        {
            _items[id] = item;
            // Reusing an id replaces the stored item but leaves the old one queued as well, so
            // both get resolved.
            _pending.Add(item);
        }

        public void RegisterAndResolve(string id, T item)
        {
            _items[id] = item;
            Resolve(item);
        }

        public void Unregister(string id)
        {
            T item;
            if (_items.TryGetValue(id, out item))
            {
                _items.Remove(id);
                _pending.Remove(item);
            }
        }

        public T Find(string id)
        {
            T item;
            _items.TryGetValue(id, out item);
            return item;
        }

        public void ResolvePending()
        {
            // The queue is copied and cleared first, so items registered during a Resolve wait for
            // the next call.
            List<T> pending = new List<T>(_pending);
            _pending.Clear();
            pending.ForEach(Resolve);
        }

        public void Clear()
        {
            _items.Clear();
            _pending.Clear();
        }

        private static void Resolve(T item)
        {
            IResolvable resolvable = item as IResolvable;
            if (resolvable != null)
            {
                resolvable.Resolve();
            }
        }
    }
}
