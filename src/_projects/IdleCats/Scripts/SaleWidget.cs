/*
 * Fills one icon image and three text labels (rarity, name, description) through separate setters,
 * and shows or hides the whole object. Filling the content and changing visibility are separate
 * calls, so the widget can be filled while it is hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.injection;
using zaltanix.ui;

namespace zaltanix.idlecats
{
    public class SaleWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI rarityLabel;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;

        public void SetIcon(Sprite newIcon)
        {
            icon.sprite = newIcon;
        }

        public void SetRarity(string rarity)
        {
            rarityLabel.text = rarity;
        }

        public void SetName(string name)
        {
            nameLabel.text = name;
        }

        public void SetDescription(string description)
        {
            descriptionLabel.text = description;
        }

        /// <summary>
        /// This turns on the whole GameObject this component sits on, not just the labels.
        /// </summary>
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
