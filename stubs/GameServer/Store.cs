// Stand-in for the in-app store (Google Play billing): every purchase is unpaid unless a test's own call
// marks it paid; the game's server stand-in asks it before granting an in-app. Not the store's code.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static class Store
    {
        private static readonly Dictionary<string, Queue<string>> _paid = new Dictionary<string, Queue<string>>();

        static Store() { UnityEngine.Host.resetting += Clear; }

        /// <summary>Marks one purchase of the in-app paid; returns its transaction id.</summary>
        public static string MarkPaid(string inApp)
        {
            lock (_paid)
            {
                if (!_paid.ContainsKey(inApp)) _paid[inApp] = new Queue<string>();
                string tid = "GPA." + Guid.NewGuid().ToString("N");
                _paid[inApp].Enqueue(tid);
                return tid;
            }
        }

        /// <summary>Takes a paid purchase of the in-app: its transaction id, or null when none was paid.</summary>
        public static string TakePaid(string inApp)
        {
            lock (_paid)
            {
                Queue<string> queue;
                return _paid.TryGetValue(inApp, out queue) && queue.Count > 0 ? queue.Dequeue() : null;
            }
        }

        private static void Clear() { lock (_paid) _paid.Clear(); }
    }
}
