/*
 * Asset made from the editor's asset menu, holding analytics on/off flags: one overall switch and
 * one per target, each true by default.
 */
using UnityEngine;

namespace Zaltanix.Core.Analytics
{
    [CreateAssetMenu(fileName = "AnalyticsSettings", menuName = "Zaltanix/Analytics Settings")]
    public class AnalyticsSettings : ScriptableObject
    {
        public bool areAnalyticsEnabled = true;
        public bool useEditorLog = true;
        public bool useGameAnalytics = true;
        public bool useFacebook = true;
        public bool useFabric = true;
        public bool useAppsFlyer = true;
    }
}
