using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlecats
{
    public class BirdVideoPopup : IdleCatsBasicPopup
    {
        public enum eGiftType
        {
            GOLD,
            GEMS
        }

        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private GameController _gameController;

        public TextMeshProUGUI amountLabel;
        public Image giftIcon;

        private eGiftType _giftType;
        private double _amount;

        public void SetGift(eGiftType giftType, double amount)
        {
            _giftType = giftType;
            _amount = amount;
            string unit = string.Empty;
            amountLabel.text = giftType == eGiftType.GOLD ? amount.ToLongUnit(out unit) + unit : amount.ToDotSeparated("N0");
            giftIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(giftType == eGiftType.GOLD ? "icon_gold" : "icon_gems");
        }

        // The gems were granted by the server when the drone was caught.
        public void OnAcceptButtonClick()
        {
            // Only gold is credited here, from the amount stored by SetGift; both kinds of gift
            // close the popup.
            if (_giftType == eGiftType.GOLD)
            {
                _gameController.model.AddMoney(_amount);
            }
            Hide();
        }
    }
}
