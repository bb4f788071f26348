/*
 * Tracks unique keys, each with the time, from an ITimeProvider, when it was added or last marked
 * updated, so callers can tell how long until it expires. Keys are never dropped on expiry, only
 * by Remove.
 */
using System;
using System.Collections.Generic;

namespace Zaltanix.Kernel.Collections
{
    public class ExpirablePartialUniqueList<T>
    {
        private class Entry
        {
            public double updatedAt;
            public bool complete;
        }

        private readonly Dictionary<T, Entry> _entries = new Dictionary<T, Entry>();
        private readonly ITimeProvider _timeProvider;
        private readonly float _expirationTime;

        public int Count { get { return _entries.Count; } }

        public ExpirablePartialUniqueList(ITimeProvider timeProvider, float expirationTime)
        {
            _timeProvider = timeProvider;
            _expirationTime = expirationTime;
        }

        //---------------------------------------
        // Public Methods

        public void Add(T item)
        {
            if (_entries.ContainsKey(item))
            {
                // A duplicate throws instead of restarting the key's time.
                throw new ArgumentException("Item already in the list: " + item);
            }
            // New keys start incomplete.
            _entries.Add(item, new Entry { updatedAt = _timeProvider.GetTime() });
        }

        public bool Remove(T item)
        {
            return _entries.Remove(item);
        }

        public bool IsComplete(T item)
        {
            // Unknown keys throw KeyNotFoundException here and in the other lookups below.
            return _entries[item].complete;
        }

        public bool IsExpired(T item)
        {
            return CalculateTimeToExpire(item) <= 0f;
        }

        public float CalculateTimeToExpire(T item)
        {
            // Added at 100.0 with expiration 30 and time now 120.5 gives 9.5; at 140.0 the
            // negative -10 is clamped to 0, which IsExpired reads as expired.
            return (float)Math.Max(0d, _entries[item].updatedAt + _expirationTime - _timeProvider.GetTime());
        }

        public void SetAsUpdated(T item)
        {
            Entry entry = _entries[item];
            entry.complete = true;
            entry.updatedAt = _timeProvider.GetTime();
        }
    }
}
