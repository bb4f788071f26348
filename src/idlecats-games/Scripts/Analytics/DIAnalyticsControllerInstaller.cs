/*
 * Zenject installer that binds each analytics provider, and the AnalyticsController under every
 * interface it implements, as singletons. It also supplies the AppsFlyer and analytics settings
 * assets assigned in the inspector.
 */
using zaltanix.idlecats.Analytics;
using Zaltanix.Analytics.Settings;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Analytics
{
    public class DIAnalyticsControllerInstaller : MonoInstaller
    {
        public AnalyticsSettings analyticsSettings;
        public AppsFlyerSettings appsFlyerSettings;

        public override void InstallBindings()
        {
            Container.Bind<GameAnalyticsProvider>().AsSingle();
            Container.Bind<FabricnalyticsProvider>().AsSingle();
            Container.Bind<FacebookAnalyticsProvider>().AsSingle();
            Container.Bind<AppsFlyerAnalyticsProvider>().AsSingle();
            Container.Bind<AppsFlyerSettings>().FromInstance(appsFlyerSettings).AsSingle();
            Container.Bind<EditorAnalyticsProvider>().AsSingle();
            Container.BindAllInterfaces<AnalyticsController>().To<AnalyticsController>().AsSingle();
            BindAnalyticsSettings();
        }

        private void BindAnalyticsSettings()
        {
            // In the editor or a debug build, a SettingsHack object in the scene with non-null
            // analyticsSettings overrides the inspector asset. The early return stops
            // AnalyticsSettings from being bound a second time.
            if (Application.isEditor || Debug.isDebugBuild)
            {
                var settingsHack = FindObjectOfType<SettingsHack>();
                if (settingsHack != null && settingsHack.analyticsSettings != null)
                {
                    Container.Bind<AnalyticsSettings>().FromInstance(settingsHack.analyticsSettings).AsSingle();
                    return;
                }
            }
            Container.Bind<AnalyticsSettings>().FromInstance(this.analyticsSettings).AsSingle();
        }
    }
}
