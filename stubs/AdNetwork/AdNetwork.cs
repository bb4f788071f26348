// Stand-in for the ad network's Unity SDK (its offerwall): an offerwall is available unless a test says
// none is; showing it "plays" at once and reports it closed, watched. Not the network's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetwork
{
    public static class Offerwall
    {
        static Offerwall() { Host.resetting += () => { available = true; shown.Clear(); }; }

        public static bool available = true;

        public static readonly List<string> shown = new List<string>();

        public static bool IsAvailable() { return available; }

        public static void Show(string placement, Action onClosed)
        {
            if (!available) throw new InvalidOperationException("no offerwall available");
            shown.Add(placement ?? "DefaultOfferwall");
            Console.WriteLine("[AdNetwork] offerwall " + (placement ?? "DefaultOfferwall") + " shown and closed");
            if (onClosed != null) onClosed();
        }
    }
}
