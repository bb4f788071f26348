/*
 * Shows a yes/no dialog whose text, button labels and callbacks the caller sets before it opens.
 * Either button hides the popup and then runs its optional callback. Tapping the background and
 * pressing the native back button reuse those same two paths.
 */
namespace zaltanix.idlecats
{
	using UnityEngine;
	using UnityEngine.Events;
	using TMPro;

	public class ConfirmationPopup : IdleCatsBasicPopup
	{
		public TextMeshProUGUI descriptionLabel;

		public BasicButton acceptButton;
		public BasicButton cancelButton;

		private UnityAction _acceptCallback;
		private UnityAction _cancelCallback;

		private bool _isAcceptNativeBackButton;

		/// <summary>
		/// Clearing on disable means each showing starts with no callbacks and with the back button
		/// mapped to cancel, so callers must set them again every time.
		/// </summary>
		private void OnDisable()
		{
			_acceptCallback = null;
			_cancelCallback = null;
			_isAcceptNativeBackButton = false;

			base.HideNow();
		}

		public void SetDescriptionText (string text)
		{
			this.descriptionLabel.text = text;
		}

		public void SetAcceptButtonText (string text)
		{
			this.acceptButton.label.text = text;
		}

		public void SetCancelButtonText (string text)
		{
			this.cancelButton.label.text = text;
		}

		public void SetAcceptButtonCallback (UnityAction callback)
		{
			_acceptCallback = callback;
		}

		public void SetCancelButtonCallback (UnityAction callback)
		{
			_cancelCallback = callback;
		}

		public void SetAcceptAsNativeBackButton ()
		{
			_isAcceptNativeBackButton = true;
		}

		public void SetCancelAsNativeBackButton ()
		{
			_isAcceptNativeBackButton = false;
		}

		public void OnAcceptButtonClick ()
		{
			base.Hide();

			if (_acceptCallback != null)
			{
				_acceptCallback();
			}
		}

		public void OnCancelButtonClick ()
		{
			base.Hide();

			if (_cancelCallback != null)
			{
				_cancelCallback();
			}
		}

		public override void OnPopupBackgroundClick ()
		{
			this.OnCancelButtonClick();
		}

		/// <summary>
		/// Routes to accept only after SetAcceptAsNativeBackButton has been called; otherwise the
		/// back button acts as cancel.
		/// </summary>
		public override void OnNativeBackButtonClick ()
		{
			if (_isAcceptNativeBackButton)
			{
				this.OnAcceptButtonClick();
			}
			else
			{
				this.OnCancelButtonClick();
			}
		}
	}
}
