using UnityEngine;

namespace Zaltanix.Core.Analytics
{
    // Lets a scene of the editor or of a debug build override the installer's analytics settings.
    public class SettingsHack : MonoBehaviour
    {
        public AnalyticsSettings analyticsSettings;
    }
}
