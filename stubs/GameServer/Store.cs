// Stand-in for the in-app store (Google Play billing): lists the products' prices; every purchase is unpaid unless
// a test's own call marks it paid; the game's server stand-in asks it before granting an in-app. Not the store's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class Store
    {
        private static readonly Dictionary<string, Queue<string>> _paid = new Dictionary<string, Queue<string>>();

        static Store() { UnityEngine.Host.resetting += Clear; }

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

        public static string PaidPurchase(string inApp) { return Paid(inApp, false); }

        public static float? Price(string sku)
        {
            var inApp = ((Newtonsoft.Json.Linq.JObject)Server.StaticData["inApps"]).Properties().FirstOrDefault(p => (string)p.Value["sku"] == sku);
            return inApp == null ? (float?)null : (float)inApp.Value["pseudoprice"];
        }

        public static string TakePaid(string inApp) { return Paid(inApp, true); }

        private static string Paid(string inApp, bool take)
        {
            lock (_paid)
            {
                Queue<string> queue;
                if (!_paid.TryGetValue(inApp, out queue) || queue.Count == 0) return null;
                return take ? queue.Dequeue() : queue.Peek();
            }
        }

        private static void Clear() { lock (_paid) _paid.Clear(); }
    }
}
