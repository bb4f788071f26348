using System;
using AdNetwork;

namespace zaltanix.video
{
    /// <summary>The ads the game shows through the ad network: its offerwall.</summary>
    public class VideoAdSystem
    {
        public bool IsOfferwallAvailable()
        {
            return Offerwall.IsAvailable();
        }

        /// <summary>Shows the offerwall at the placement (the default one if null); false when none is available.</summary>
        public bool ShowOfferwall(string placement, Action onClosed)
        {
            if (!IsOfferwallAvailable()) return false;
            Offerwall.Show(placement, onClosed);
            return true;
        }
    }
}
