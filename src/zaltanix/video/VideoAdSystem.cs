/*
 * Wraps the ad network's offerwall. ShowOfferwall shows it only when it is available and returns
 * whether it did.
 */
using System;
using AdNetwork;

namespace zaltanix.video
{
    public class VideoAdSystem
    {
        public bool IsOfferwallAvailable()
        {
            return Offerwall.IsAvailable();
        }

        public bool ShowOfferwall(string placement, Action onClosed)
        {
            if (!IsOfferwallAvailable()) return false;
            Offerwall.Show(placement, onClosed);
            return true;
        }
    }
}
