/*
 * Runs the settings popup: social sign-in and account linking, music and sound-effect toggles, a
 * support-mail shortcut, a stats popup and purchase claiming. Each show fills the labels and
 * refreshes the social and audio states. The two status colors are static and are looked up once,
 * on the first show. Connecting signs in when no platform user id exists yet, then asks the server
 * whether that id is already linked; if the server reports no link, it creates one and offers a
 * restart on success.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.corebase;
using zaltanix.coreserver;
using Zaltanix.Core.Game.Authentication;
using zaltanix.corebase.user;
using zaltanix.kernel;
using Zaltanix.Core.Game.Utils;
using UnityEngine;
using zaltanix.ui;
using TMPro;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;

namespace zaltanix.idlecats
{
    public class SettingsPopup : IdleCatsBasicPopup
    {
        /// <summary>
        /// These colors are shared by all instances. They are filled on the first
        /// OnInAnimationStart because they come from the injected color library, and
        /// _isStaticInitialized guards that lookup.
        /// </summary>
        private static Color _authenticatedColor;
        private static Color _notAuthenticatedColor;

        public Image socialIcon;

        public TextMeshProUGUI socialDescriptionLabel;

        public CheckboxButton socialConnectButton;

        public TextMeshProUGUI versionLabel;

        public CheckboxButton musicCheckbox;

        public CheckboxButton sfxCheckbox;

        [Inject]
        private GameSettings _gameSettings;

        [Inject(Id = "localplayer")]
        private UserModel _userModel;

        [Inject]
        private IAuthenticationSystem _authenticateSystem;

        [Inject]
        private CallFactory _callFactory;

        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private RestartManager _restartManager;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private MusicSystem _musicSystem;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private DiContainer _zenject;

        [Inject]
        private GameController _gameController;

        [Inject]
        private FarmSystem _farmSystem;

        private static bool _isStaticInitialized;

        public void OnInAnimationStart()
        {
            // Because the colors are static, only the first show across all instances does the
            // lookup, and later shows reuse the stored values.
            if (!_isStaticInitialized)
            {
                _authenticatedColor = _colorLibrary.GetAssociatedColor("androidAuthenticatedColor");
                _notAuthenticatedColor = _colorLibrary.GetAssociatedColor("androidNotAuthenticatedColor");
                _isStaticInitialized = true;
            }

            versionLabel.text = "v" + _gameSettings.APP_VERSION;
            socialIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_google_play");
            socialDescriptionLabel.text = Language.Get("UI_SETTINGS_POPUP_ANDROID_DESC");
            socialConnectButton.Show();
            musicCheckbox.Show();
            sfxCheckbox.Show();
            RefreshSocialStatus();
            // Checkbox states are read back from the music system on every show, so they match
            // mute changes made elsewhere.
            RefreshCheckbox(musicCheckbox, AudioSystem.ECategory.MUSIC);
            RefreshCheckbox(sfxCheckbox, AudioSystem.ECategory.EFFECT);
        }

        public void OnOutAnimationStart()
        {
            UnsubscribeAppStorePurchase();
        }

        private void RefreshSocialStatus()
        {
            // The icon tint and the button's selection mirror the current sign-in state. This runs
            // on show and after either outcome of Authenticate.
            if (_authenticateSystem.IsAuthenticated())
            {
                socialIcon.color = _authenticatedColor;
                socialConnectButton.Select();
            }
            else
            {
                socialIcon.color = _notAuthenticatedColor;
                socialConnectButton.Deselect();
            }
        }

        /// <summary>
        /// The connect button and the connected button run the same flow.
        /// </summary>
        public void OnSocialConnectedButtonClick()
        {
            OnSocialConnectButtonClick();
        }

        public void OnSocialConnectButtonClick()
        {
            // A non-null user id means sign-in has already happened, so authentication is skipped
            // and the link check runs directly.
            if (_authenticateSystem.GetUserId() != null)
            {
                CheckLink();
            }
            else
            {
                _authenticateSystem.Authenticate(
                    id =>
                    {
                        // Records in PlayerPrefs that a sign-in has succeeded at least once.
                        PlayerPrefsX.SetBool("HasBeenAuthenticated", true);

                        RefreshSocialStatus();

                        CheckLink();
                    },
                    error =>
                    {
                        // The status is refreshed on failure too, so the icon and button show the
                        // signed-out look again.
                        RefreshSocialStatus();

                        Debug.LogError("OnSocialConnectButtonClick Authenticate error: " + error);
                    }
                );
            }
        }

        public void CheckLink()
        {
            // Asks the server about the signed-in platform id. A success reply means a link
            // already exists, so only an informational popup with no accept action is shown.
            CallCheckLink call = _callFactory.Create<CallCheckLink>();
            call.id = _authenticateSystem.GetUserId();
            call.Call(reply =>
                {
                    LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                    popup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
                    popup.SetDescriptionText(Language.Get("UI_SETTINGS_ALREADY_LINKED_MESSAGE"));
                    popup.SetAcceptButtonCallback(null);
                    popup.Show();
                },
                reply =>
                {
                    // Only the no-link error leads to creating a link; any other error code shows
                    // nothing.
                    if (reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist)
                    {
                        // Links the local player's user id to the platform id, under the
                        // authentication system's network name.
                        CallUpdateLink linkCall = _callFactory.Create<CallUpdateLink>();
                        linkCall.idUser = _userModel.id_user;
                        linkCall.id = _authenticateSystem.GetUserId();
                        linkCall.socialNetwork = _authenticateSystem.SocialNetworkName;
                        linkCall.Call(linkReply =>
                        {
                            LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                            popup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
                            popup.SetDescriptionText(Language.Get("UI_SETTINGS_SUCCESS_LINKED_MESSAGE"));
                            // After a successful link, accepting the popup restarts the game
                            // through RestartManager.
                            popup.SetAcceptButtonCallback(() =>
                            {
                                _restartManager.Restart();
                            });
                            popup.Show();

                            }, 
                            linkReply =>
                            {
                                    LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                                    popup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
                                    // The localized text is a format string, and linkCall's error
                                    // code fills its first placeholder.
                                    popup.SetDescriptionText(string.Format(Language.Get("UI_SETTINGS_FAIL_LINKED_MESSAGE"), linkCall.errorCode.ToString()));
                                    popup.SetAcceptButtonCallback(null);
                                    popup.Show();
                            });
                    }
                }
            );
        }

        public void OnContactButtonClick()
        {
            string mailTo = "support@gamestudio.example";
            string subject = EscapeURL("Super Idle Cats: Farmer tap, support");
            // The body puts the user id, nick, platform, device model and app version each on its
            // own line, then ends with a dashed separator line.
            string body = EscapeURL("User id: " + _userModel.Id
                                          + "\n Nick: " + _userModel.nick
                                          + "\n Platform: " + Application.platform
                                          + "\n Device: " + SystemInfo.deviceModel
                                          + "\n Version: " + Application.version
                                          + "\n-----------------------------------------------------\n");

            // Subject and body are escaped before they are appended, so spaces and newlines
            // survive in the mailto query.
            Application.OpenURL("mailto:" + mailTo + "?subject=" + subject + "&body=" + body);
        }

        private string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void OnMusicCheckboxClick()
        {
            ToggleCheckbox(musicCheckbox, AudioSystem.ECategory.MUSIC);
        }

        public void OnSfxCheckboxClick()
        {
            ToggleCheckbox(sfxCheckbox, AudioSystem.ECategory.EFFECT);
        }

        public void OnInfoButtoClick()
        {
            StatsPopup popup = _menuProvider.GetMenuNow<StatsPopup>("StatsPopup");
            popup.Show();
        }

        private bool ToggleCheckbox(CheckboxButton soundCheckbox, AudioSystem.ECategory category)
        {
            // Flips the category's mute state, redraws the checkbox from the new state, and
            // returns whether the category was muted before the click.
            bool wasMute = _musicSystem.IsMute(category);

            if (wasMute)
            {
                _musicSystem.Unmute(category);
            }
            else
            {
                _musicSystem.Mute(category);
            }

            RefreshCheckbox(soundCheckbox, category);

            return wasMute;
        }

        private void RefreshCheckbox(CheckboxButton soundCheckbox, AudioSystem.ECategory category)
        {
            // A checked box means sound is on: a muted category deselects the box and an unmuted
            // one selects it.
            bool muteValue = _musicSystem.IsMute(category);
            if (muteValue)
            {
                soundCheckbox.Deselect();
            }
            else
            {
                soundCheckbox.Select();
            }
        }
        
        public void OnRestorePurchasesButtonClick()
        {
            // Shows the restore-success text in a label popup; nothing else runs in this handler.
            LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            popup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE"));
            popup.SetDescriptionText(Language.Get("UI_RESTORE_PURCHASES_SUCCESS_DESC"));
            popup.Show();
        }

        private void UnsubscribeAppStorePurchase()
        {
        }

        /// <summary>
        /// Maps the store sku to its in-app id and asks the server to claim that purchase. On
        /// success it refreshes premium researches.
        /// </summary>
        private void OnPurchaseSuccess(string sku)
        {
            InAppStaticModel inAppStaticModel = _gameStaticModel.GetInAppBySku(sku);
            string inAppId = inAppStaticModel.id;

            // The claim call is resolved from the Zenject container, unlike the calls above that
            // come from CallFactory.
            CallClaimInapp call = _zenject.Resolve<CallClaimInapp>();
            call.inApp = inAppId;
            call.Call(callObject =>
            {
                _gameController.RefreshPremiumResearches();

                // For the pure-water purchase, the FRUIT_VALUE_MULT_IT research is also refreshed
                // on every farm through RefreshResearch.
                if (inAppId == "research_pure_water")
                {
                    for (int i = 0; i < _farmSystem.modelManager.models.Count; ++i)
                    {
                        FarmModel farmModel = _farmSystem.modelManager.models[i];
                        _farmSystem.RefreshResearch(farmModel, ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT);
                    }
                }

            }, callObject =>
            {
            });
        }
    }
}
