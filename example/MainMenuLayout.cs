/*
 * Fills in main-menu data: it gives each full-warning widget of the MainMenu resource a type
 * index, with two widgets in a row sharing each index, and replaces the entries of the scene's
 * color library installer with four keyed colors.
 */
using UnityEngine;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Game.Installers;
using zaltanix.idlecats;

namespace Example
{
    public static class MainMenuLayout
    {
        public static void Build()
        {
            var menu = Resources.Load<MainMenu>("MainMenu");
            // Integer division pairs the widgets: indexes 0 and 1 get type 0, 2 and 3 get type 1,
            // and so on.
            for (int i = 0; i < menu.fullWarningWidgets.Length; i++) menu.fullWarningWidgets[i].typeIndex = i / 2;
            Object.FindObjectOfType<DIColorLibraryInstaller>().colorLibrary.entries = new[]
            {
                Entry("googlePlayButtonConnected", Color.green), Entry("googlePlayButtonDisconnected", Color.grey),
                Entry("tapBonusWidgetColorGreen", Color.green), Entry("tapBonusWidgetColorPurple", new Color(0.6f, 0.2f, 0.8f, 1))
            };
        }

        private static ColorLibrary.Entry Entry(string key, Color color)
        {
            return new ColorLibrary.Entry { key = key, color = color };
        }
    }
}
