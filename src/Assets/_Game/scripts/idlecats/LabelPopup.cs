/*
 * Message popup with a title and a description. Accepting hides it and then runs an optional
 * callback, and the native back button counts as accepting.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace zaltanix.idlecats {
	/**
	 * Dialog to show a message to the user
	 */
	public class LabelPopup : IdleCatsBasicPopup {
		public TextMeshProUGUI title;
		public TextMeshProUGUI descriptionLabel;

		private UnityAction _acceptCallback;

		// Methods
		public void SetTitleText(string text) {
			title.text = text;
		}

		public void SetDescriptionText(string text) {
			descriptionLabel.text = text;
		}
		
		private void OnDisable() {
			// Clearing the callback on disable keeps a reused popup from firing a callback that
			// was set for an earlier message.
			_acceptCallback = null;
			HideNow();
		}

		public void SetAcceptButtonCallback(UnityAction callback) {
			_acceptCallback = callback;
		}

		public void OnAcceptButtonClick() {
			Hide();
			if (_acceptCallback != null) _acceptCallback();
		}

		public override void OnPopupBackgroundClick() {
			//do nothing
		}

		public override void OnNativeBackButtonClick() {
			OnAcceptButtonClick();
		}
	}
}
