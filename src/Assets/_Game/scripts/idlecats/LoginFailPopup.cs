/*
 * Login failure dialog built on BasicMenu that plays sounds on its in and out animations and shows
 * a description text. Accepting hides it before invoking an optional callback. Disabling it clears
 * the callback and hides it at once, and the native back button opens the quit alert instead of
 * accepting.
 */
using zaltanix.ui;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace zaltanix.idlecats {
	/**
	 * Dialog to show a message to the user
	 */
	public class LoginFailPopup : BasicMenu {
		public TextMeshProUGUI descriptionLabel;
		public string openSound;
		public string closeSound;
		
		[Inject] private MusicSystem _musicSystem;
		private UnityAction _acceptCallback;

		// Methods
		public void OnInAnimationStart() {
			_musicSystem.PlayUISound("ui_menu_open", openSound);
		}

		public void OnOutAnimationStart() {
			_musicSystem.PlayUISound("ui_menu_close", closeSound);
		}

		public void SetDescriptionText(string text) {
			descriptionLabel.text = text;
		}
		
		private void OnDisable() {
			_acceptCallback = null;
			HideNow();
		}

		public void SetAcceptButtonCallback(UnityAction callback) {
			_acceptCallback = callback;
		}

		public void OnAcceptButtonClick() {
			Hide();
			if (_acceptCallback != null)
				_acceptCallback();
		}

		public override void OnNativeBackButtonClick() {
			NativeBackButtonController.ShowQuitAlert();
		}
	}
}
