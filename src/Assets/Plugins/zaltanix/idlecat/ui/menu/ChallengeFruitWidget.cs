/*
 * Shows one fruit entry of a challenge with an icon, labels and a progress bar. It switches
 * between enabled and disabled looks by showing a cover when disabled, and isShownAsEnabled
 * records the look set last.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
	public class ChallengeFruitWidget : MonoBehaviour
	{
		public Image icon;
		public TextMeshProUGUI nameLabel;
		public TextMeshProUGUI plantsLabel;
		public Slider progressBar;
		public GameObject disabledCover;

		public bool isShownAsEnabled { get; private set; }

		public void SetAsEnabled()
		{
			SetEnabled(true);
		}

		public void SetAsDisabled()
		{
			SetEnabled(false);
		}

		private void SetEnabled(bool isEnabled)
		{
			isShownAsEnabled = isEnabled;
			disabledCover.SetActive(!isEnabled);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
