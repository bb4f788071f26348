/*
 * Shop entry for one in-app product. Show fills the title and amount from the product's first
 * resource slot, an optional ancient seeds bonus from the second slot, a featured frame and a
 * price. Clicking shows a wait popup, locks gems in the main menu and starts the purchase. The
 * purchase's result callback hides the popup and then reports an error, silently unlocks gems, or
 * plays the reward feedback and invokes the purchase callback. The static model must be set before
 * Show; Hide clears both the model and the callback.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Utils.StringHelpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.coreserver.calls.inapp;
using zaltanix.inapp;
using zaltanix.injection;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.idlecats
{
    public class ShopWidget : BasicButton
    {
        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private InAppSystem _inAppSystem;

        [Inject]
        private NativeInAppSystem _nativeInAppSystem;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private GameController _gameController;

        [Inject]
        private UserController _userController;

        public TextMeshProUGUI title;
        public TextMeshProUGUI amountLabel;
        public TextMeshProUGUI ancientSeedsLabel;
        public Image featuredFrame;
        public TextMeshProUGUI featuredLabel;
        public TextMeshProUGUI priceLabel;

        public delegate void OnPurchase();

        /// <summary>
        /// Invoked after the reward feedback of a successful purchase: immediately, or after an 11
        /// s delay when the product carries an ancient seeds bonus.
        /// </summary>
        private OnPurchase _purchaseCallback;

        public zaltanix.corebase.InAppStaticModel inAppStaticModel { get; private set; }

        public void SetPurchaseCallback(OnPurchase newPurchaseCallback)
        {
            _purchaseCallback = newPurchaseCallback;
        }

        public void SetInAppStaticModel(zaltanix.corebase.InAppStaticModel newInAppStaticModel)
        {
            inAppStaticModel = newInAppStaticModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            
            InitCommon(inAppStaticModel.GetResourceType(0), inAppStaticModel.GetResourceAmount(0), inAppStaticModel.featured);

            // Slot 1 is treated as a bonus only when it is ancient seeds with a positive amount;
            // the same test chooses the delayed path in OnInAppPurchaseFinished.
            if (inAppStaticModel.GetResourceType(1) == "ancient_seeds" && inAppStaticModel.GetResourceAmount(1) > 0)
            {
                ancientSeedsLabel.gameObject.SetActive(true);
                ancientSeedsLabel.text =
                    string.Format(Language.Get("UI_SHOP_WIDGET_ANCIENT_SEEDS", "UI"),
                    inAppStaticModel.GetResourceAmount(1).ToDotSeparated());
            }
            else
            {
                ancientSeedsLabel.gameObject.SetActive(false);
            }

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(inAppStaticModel.icon);

            SetPrice();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            inAppStaticModel = null;
            _purchaseCallback = null;
        }

        private void InitCommon(string resourceId, int amount, string featured)
        {
            title.text = Language.Get(resourceId, "RESOURCES");
            amountLabel.text = amount.ToDotSeparated();

            // A null or empty featured key hides the frame; otherwise the key selects both the
            // frame color and the localized label.
            if (!string.IsNullOrEmpty(featured))
            {
                featuredFrame.gameObject.SetActive(true);
                featuredFrame.color = _colorLibrary.GetAssociatedColor(featured);
                featuredLabel.text = Language.Get(featured, "UI");
            }
            else
            {
                featuredFrame.gameObject.SetActive(false);
            }
        }

        private void SetPrice()
        {
            string priceString;
            // Store data is used only once native products are loaded and this sku is among them.
            // Otherwise the static pseudo price is shown with a dollar prefix.
            if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(inAppStaticModel.sku))
            {
                NativeInApp ia = _nativeInAppSystem.nativeInApps[inAppStaticModel.sku];
                // A zero price shows the localized free label. A missing currency symbol falls
                // back to the store's own price string. Otherwise the symbol and numeric value are
                // joined with a space, so symbol "$" and 4.99 give "$ 4.99".
                if (ia.priceValue == 0)
                {
                    priceString = Language.Get("UI_SHOP_FREE", "UI");
                }
                else if (string.IsNullOrEmpty(ia.currencySymbol))
                {
                    priceString = ia.price;
                }
                else
                {
                    priceString = ia.currencySymbol + " " + ia.priceValue.ToString();
                }
            }
            else
            {
                priceString = "$ " + inAppStaticModel.pseudoprice.ToDotSeparated();
            }
            priceLabel.text = priceString;
        }

        public void OnButtonClick()
        {
            // The wait popup and gem lock are set before Purchase starts. OnInAppPurchaseFinished
            // hides the popup and, on results 2 and -1, unlocks the gems.
            ShowWaitPopup();

            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            mainMenu.LockGems();

            _inAppSystem.Purchase(inAppStaticModel, "Shop", OnInAppPurchaseFinished);
        }

        private void ShowWaitPopup()
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            waitPopup.Show();
        }

        private void OnInAppPurchaseFinished(CallInApp call)
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.Hide();

            // Result 2 shows the error popup, -1 unlocks gems with no message, and 1 plays the
            // reward; any other value only hides the wait popup.
            switch (call.result)
            {
                case 2:
                    MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
                    mainMenu.UnlockGems();
                    OnPurchaseError(Language.Get("ME_ERROR_INAPP_PURCHASE_DESC", "MESSAGES"));
                    break;
                case -1:
                    mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
                    mainMenu.UnlockGems();
                    //no feedback for pending retry because it normally shows up in other payment providers
                    break;
                case 1:
                    if (inAppStaticModel.GetResourceType(1) == "ancient_seeds" && inAppStaticModel.GetResourceAmount(1) > 0)
                    {
                        // The bonus feedback receives the bonus and the user's current ancient
                        // seeds minus that bonus; for example, 150 held with a 50 bonus gives
                        // ShowArcaneLoading(50, 100).
                        int addition = inAppStaticModel.GetResourceAmount(1);
                        int result = _userController.GetResourceAmount("ancient_seeds");
                        result -= addition;
                        _gameController.ShowArcaneLoading(addition, result);
                        // Started by name, so renaming WaitAndShowFlyingGems leaves this call
                        // pointing at nothing, and the compiler will not report it.
                        StartCoroutine("WaitAndShowFlyingGems");
                    }
                    else
                    {
                        ShowFlyingGems();
                        if (_purchaseCallback != null)
                        {
                            _purchaseCallback();
                        }
                    }
                    break;
            }
        }

        private System.Collections.IEnumerator WaitAndShowFlyingGems()
        {
            // Delays the gem feedback and purchase callback by 11 seconds after the arcane loading
            // starts. If the object is deactivated during the wait, Unity stops the coroutine and
            // neither of them runs.
            yield return new WaitForSeconds(11f);
            ShowFlyingGems();
            if (_purchaseCallback != null)
            {
                _purchaseCallback();
            }
        }

        private void OnPurchaseError(string description)
        {
            LabelPopup labelPopup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE", "UI"));
            labelPopup.SetDescriptionText(description);
            labelPopup.Show();
        }

        private void ShowFlyingGems()
        {
            // Takes a pooled gems widget and starts it from this widget's position.
            GameObject go = WidgetPool.instance.getObject("FlyingGemsWidget", true);
            FlyingResourceWidget flyingResourceWidget = go.GetComponent<FlyingResourceWidget>();
            flyingResourceWidget.Init(transform.position);
        }
    }
}
