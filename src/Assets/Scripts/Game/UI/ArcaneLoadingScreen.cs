/*
 * A popup that counts its label from one amount to another over DURATION seconds and then hides
 * itself. SetAmounts must be called before the in-animation starts, because that is when the start
 * time is recorded and the first amount is shown.
 */
namespace zaltanix.idlecats
{
	using UnityEngine;
	using TMPro;
	using zaltanix.ui;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;

	public class ArcaneLoadingScreen : PopupMenu
	{
		public const float DURATION = 10;

		public TextMeshProUGUI amountLabel;

		private int _fromAmount;
		private int _toAmount;
		private float _startTime;

		public void SetAmounts(int fromAmount, int toAmount)
		{
			_fromAmount = fromAmount;
			_toAmount = toAmount;
		}

		public void OnInAnimationStart()
		{
			_startTime = Time.time;
			amountLabel.text = _fromAmount.ToDotSeparated();
		}

		private void Update()
		{
			// Counting from 100 to 1100, five seconds in the progress is 0.5 and the label shows
			// 600.
			float progress = Mathf.Clamp01((Time.time - _startTime) / DURATION);
			amountLabel.text = ((int)Mathf.Lerp(_fromAmount, _toAmount, progress)).ToDotSeparated();
			if (progress >= 1 && isVisible)
			{
				Hide();
			}
		}

		public override void OnPopupBackgroundClick()
		{
			// Do Nothing
		}

		public override void OnNativeBackButtonClick()
		{
			NativeBackButtonController.ShowQuitAlert();
		}
	}
}
