/*
 * Blocking update dialog that plays UI sounds as its in and out animations start. The accept
 * button sends the user to the URL held in GameSettings, and the native back button opens the quit
 * alert rather than closing the dialog.
 */
using Zaltanix.Core.Game.Systems;
using zaltanix.corebase;
using zaltanix.ui;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace zaltanix.idlecats {
	/**
	 * Dialog to show a "update required" message to the user.
	 */
	public class ForceUpdatePopup : BasicMenu {
		public TMPro.TextMeshProUGUI versionLabel;
		public string openSound;
		public string closeSound;
		
		[Inject] private MusicSystem _musicSystem;
		[Inject] private GameSettings _gameSettings;
		[Inject] private GameStaticModel _gameStaticModel;
		
		private UnityAction _acceptCallback;

		// Methods
		public void OnInAnimationStart() {
			_musicSystem.PlayUISound("ui_menu_open",openSound);
		}

		public void OnOutAnimationStart() {
			_musicSystem.PlayUISound("ui_menu_close",closeSound);
		}

		public void SetAcceptButtonCallback(UnityAction callback) {
			_acceptCallback = callback;
		}

		public void OnAcceptButtonClick() {
            // Opens the URL from the injected settings; nothing here hides the popup.
            Application.OpenURL(_gameSettings.URL_GOOGLE_PLAY);
		}

		public override void OnNativeBackButtonClick() {
			NativeBackButtonController.ShowQuitAlert();
		}
	}
}
