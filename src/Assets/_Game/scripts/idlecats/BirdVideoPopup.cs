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

        public TextMeshProUGUI amountLabel;
        public Image giftIcon;

        public void SetGift(eGiftType giftType, double amount)
        {
            string unit = string.Empty;
            amountLabel.text = giftType == eGiftType.GOLD ? amount.ToLongUnit(out unit) + unit : amount.ToDotSeparated("N0");
            giftIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(giftType == eGiftType.GOLD ? "icon_gold" : "icon_gems");
        }
    }
}
