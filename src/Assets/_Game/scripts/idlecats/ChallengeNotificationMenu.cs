/*
 * Shows a challenge notice, either completed with a tier emblem or newly available, for showTime
 * seconds. Both entry points set the icon and hand a UI localization key to ShowNotice. ShowNotice
 * fills the text, shows the menu and restarts the hide timer.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.ui;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace zaltanix.idlecats
{
    public class ChallengeNotificationMenu : BasicMenu
    {
        [Inject]
        private IAssetProvider _assetProvider;

        public TextMeshProUGUI descriptionLabel;
        public Image rankIcon;
        public float showTime = 3f;

        public void ShowAsCompleted(int tier)
        {
            rankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_emblem_" + tier);
            ShowNotice("UI_CHALLENGE_NOTIFICATION_COMPLETED");
        }

        public void ShowAsAvailable()
        {
            rankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_new_mission");
            ShowNotice("UI_CHALLENGE_NOTIFICATION_AVAILABLE");
        }

        private void ShowNotice(string key)
        {
            descriptionLabel.text = Language.Get(key, "UI");
            Show();
            // Stops every coroutine on this component, so a notice shown while another is still up
            // gets its full showTime instead of being hidden by the older timer.
            StopAllCoroutines();
            StartCoroutine(HideLater());
        }

        private IEnumerator HideLater()
        {
            yield return new WaitForSeconds(showTime);
            Hide();
        }
    }
}
