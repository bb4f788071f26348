/*
 * Fills a sale popup from a sale dynamic model plus static game data, keeps a countdown label
 * running and handles the purchase. A caller stores the model with SetSaleDynamicModel before
 * OnInAnimationStart. That method loads the static sale and in-app entries into fields that
 * SetPrice and OnBuySuccess read later, and OnOutAnimationStart stops the countdown and clears
 * them. Buying shows a wait popup and locks gems on the main menu, then the sales system calls
 * back OnBuySuccess, which removes the sale and may register or reschedule a local tier sale, or
 * OnBuyFail, which hides the wait popup and unlocks gems.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver;
using System.Collections;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;
using Zaltanix.Core.Game.Base.Warehouses;
using System;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.ui;
using Zaltanix.Core.Game.Base.Model.GameDynamicData;
using zaltanix.coreserver.controllers;

namespace zaltanix.idlecats
{
    public class SalePopup : IdleCatsBasicPopup
    {
        public Image frame;

        public ScrollingEffectMgr patternScrollEffect;

        public Image titleFrame;

        public TextMeshProUGUI title;

        public Image multiplierFrame;

        public TextMeshProUGUI multiplierLabel;

        public Image illustration;

        public TextMeshProUGUI gemsLabel;

        public BasicButton buyButton;

        public TextMeshProUGUI timeLeftLabel;

        /// <summary>
        /// Shown only when the sale includes a pro license, whose description shows the second
        /// entry of the config's max_silos.
        /// </summary>
        public SaleWidget licenseWidget;

        /// <summary>
        /// Active exactly when licenseWidget is shown.
        /// </summary>
        public GameObject fakeSaleWidget;

        /// <summary>
        /// Slots are filled in order: an offset of one when there is a license, then one slot per
        /// card, then one per booster, with every slot after those hidden.
        /// </summary>
        public SaleWidget[] cardSaleWidgets;

        [Inject]
        private GameController _gameController;

        [Inject]
        private ServerTimeController _serverTimeController;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private zaltanix.inapp.NativeInAppSystem _nativeInAppSystem;

        [Inject]
        private zaltanix.inapp.SalesSystem _salesSystem;

        [Inject]
        private zaltanix.ui.MenuProvider _menuProvider;

        [Inject]
        private FarmSystem _farmSystem;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private IWarehouse<ISale> _salesWarehouse;

        /// <summary>
        /// Stays null from OnOutAnimationStart until the next SetSaleDynamicModel call.
        /// </summary>
        public SaleDynamicModel saleDynamicModel { get; private set; }

        private SaleInfoStaticModel _saleInfoStaticModel;

        private zaltanix.corebase.InAppStaticModel _inAppStaticModel;

        private Coroutine _refreshTimeLeftCoroutine;

        private static Vector2 _uvAnimationRate = new Vector2(0.0f, 1.0f);

        private Vector2 _uvOffset;

        /// <summary>
        /// Set in OnInAnimationStart so OnBuySuccess can tell whether the bought sale is the local
        /// tier sale.
        /// </summary>
        private SaleTierStaticModel _localSaleTierStaticModel;

        private Sale _localSaleTierSale;

        /// <summary>
        /// Only stores the model; nothing is drawn until OnInAnimationStart runs.
        /// </summary>
        public void SetSaleDynamicModel(SaleDynamicModel newSaleDynamicModel)
        {
            saleDynamicModel = newSaleDynamicModel;
        }

        public void OnInAnimationStart()
        {
            // Without a model the popup keeps its previous contents and no countdown starts.
            if (saleDynamicModel == null)
            {
                return;
            }

            _saleInfoStaticModel = _gameStaticModel.GetSaleInfo(saleDynamicModel.id);
            _inAppStaticModel = _gameStaticModel.GetInApp(saleDynamicModel.in_app);

            _uvOffset = Vector2.zero;

            patternScrollEffect.StartAnimation();

            // The tier is looked up by a fixed id, and the sale at
            // TaskCreateLocalSale.lastSaleIndex in its list is fetched from the warehouse and cast
            // to Sale.
            _localSaleTierStaticModel = _gameStaticModel.GetSaleTier("CATS_SALE_TIER_2");
            if (_localSaleTierStaticModel != null && _localSaleTierStaticModel.sales != null && _localSaleTierStaticModel.sales.Length > 0)
            {
                string lastSale = _localSaleTierStaticModel.sales[TaskCreateLocalSale.lastSaleIndex];
                _localSaleTierSale = (Sale)_salesWarehouse.Find(lastSale);
            }
            else
            {
                _localSaleTierSale = null;
            }
            
            // The color number is a suffix for the sprite, title key and color keys, e.g. color 3
            // gives "gradient_3", "UI_SALE_POPUP_TITLE_3" and "saleTitle3".
            int popupColor = _saleInfoStaticModel.popup_color;

            frame.sprite = _assetProvider.ProvideResourceByName<Sprite>("gradient_" + popupColor);

            title.text = Language.Get("UI_SALE_POPUP_TITLE_" + popupColor);
            titleFrame.color = _colorLibrary.GetAssociatedColor("saleTitle" + popupColor);

            multiplierFrame.color = _colorLibrary.GetAssociatedColor("saleMultiplierFrame" + popupColor);
            multiplierLabel.color = _colorLibrary.GetAssociatedColor("saleMultiplierLabel" + popupColor);
            multiplierLabel.text = string.Format(Language.Get("UI_SALE_POPUP_MULTIPLIER"), _saleInfoStaticModel.x_value);

            illustration.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_offer_illustration_" + popupColor);

            // The first resource amount of the in-app entry is shown as the gem count.
            int gemsAmount = _inAppStaticModel.GetResourceAmount(0);
            gemsLabel.text = "+ " + gemsAmount.ToDotSeparated() + " " + Language.Get("gems", "RESOURCES");

            int numWidgets;
            // The license takes the first widget position, so numWidgets becomes 1 and the card
            // slot at index 0 is hidden to make room for it.
            if (_saleInfoStaticModel.has_pro_license)
            {
                GameConfigStaticModel gameConfig = _gameStaticModel.GetGameConfig();
                int maxSilosPro = gameConfig.max_silos[1];
                licenseWidget.SetName(Language.Get("UI_SALE_POPUP_PRO_LICENSE_NAME"));
                licenseWidget.SetDescription(string.Format(Language.Get("UI_SALE_POPUP_PRO_LICENSE_DESCRIPTION"), maxSilosPro));
                licenseWidget.Show();
                fakeSaleWidget.SetActive(true);

                numWidgets = 1;
                cardSaleWidgets[0].Hide();
            }
            else
            {
                licenseWidget.Hide();
                fakeSaleWidget.SetActive(false);
                numWidgets = 0;
            }
            
            // Card i goes into slot numWidgets + i, so with a license and two cards the cards use
            // slots 1 and 2.
            int numCards = 0;
            if(_saleInfoStaticModel.card_ids != null)
            {
                numCards = _saleInfoStaticModel.card_ids.Length;
                for (int i = 0; i < _saleInfoStaticModel.card_ids.Length; ++i)
                {
                    SaleWidget saleWidget = cardSaleWidgets[numWidgets + i];

                    // card_amounts runs parallel to card_ids for the cards.
                    int amount = _saleInfoStaticModel.card_amounts[i];
                    string cardId = _saleInfoStaticModel.card_ids[i];
                    ResearchModel researchModel = _gameController.model.GetResearchByTemplateId(cardId);

                    saleWidget.SetRarity(Language.Get("UI_SALE_POPUP_PREMIUM_RESEARCH_RARITY"));
                    // With an empty icon name no icon is set, so the widget keeps whatever sprite
                    // it already had.
                    if (!string.IsNullOrEmpty(researchModel.staticModel.icon))
                    {
                        Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(researchModel.staticModel.icon);
                        saleWidget.SetIcon(icon);
                    }
                    string name = "+" + amount + " " + Language.Get(researchModel.templateId, "RESEARCHES");
                    saleWidget.SetName(name);
                    string description = string.Format(Language.Get(researchModel.templateId + "_DESC", "RESEARCHES"), researchModel.GetDescriptionValue());
                    saleWidget.SetDescription(description);

                    saleWidget.Show();
                }
            }
            // Boosters go into the slots right after the cards.
            int numWidgetsBeforeBoosters = numWidgets + numCards;
            int numBoosters = 0;

            if (_saleInfoStaticModel.boost_ids != null)
            {
                numBoosters = _saleInfoStaticModel.boost_ids.Length;
                for (int i = 0; i < _saleInfoStaticModel.boost_ids.Length; ++i)
                {
                    SaleWidget saleWidget = cardSaleWidgets[numWidgetsBeforeBoosters + i];

                    // Booster amounts are read from card_amounts after the card amounts, e.g. with
                    // two cards the first booster uses card_amounts[2].
                    int amount = _saleInfoStaticModel.card_amounts[numCards + i]; 
                    string boosterId = _saleInfoStaticModel.boost_ids[i];
                    BoosterStaticModel boosterData = _gameStaticModel.GetBooster(boosterId);

                    saleWidget.SetRarity(Language.Get("UI_SALE_POPUP_BOOSTER_RARITY"));
                    Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(boosterData.icon);
                    saleWidget.SetIcon(icon);
                    string name = "+" + amount + " " + Language.Get(boosterId, "BOOSTERS");
                    saleWidget.SetName(name);

                    // The duration is turned into readable text between seconds and days and then
                    // lowercased before it fills the description.
                    string description = string.Format(Language.Get(boosterId + "_DESC", "BOOSTERS"), boosterData.duration.ToLongReadableTime(1, TIME_UNIT.SECS, TIME_UNIT.DAYS).ToLower());
                    // Newlines in the readable duration are replaced by spaces.
                    description = description.Replace("\n", " ");
                    saleWidget.SetDescription(description);

                    saleWidget.Show();
                }
            }

            // Hides the unused slots, e.g. with a license, two cards and one booster, slots 1 to 3
            // are filled and hiding starts at slot 4.
            for (int i = numWidgetsBeforeBoosters + numBoosters; i < cardSaleWidgets.Length; ++i)
            {
                SaleWidget saleWidget = cardSaleWidgets[i];
                saleWidget.Hide();
            }

            SetPrice();

            // Stops any countdown still running so a reopened popup never drives the label from
            // two coroutines.
            StopRefreshTimeLeft();
            _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
        }

        /// <summary>
        /// Clears the models, so the next opening needs SetSaleDynamicModel again.
        /// </summary>
        public void OnOutAnimationStart()
        {
            StopRefreshTimeLeft();
            saleDynamicModel = null;
            _saleInfoStaticModel = null;
            _inAppStaticModel = null;
        }

        /// <summary>
        /// Needs saleDynamicModel to be set, because its id is what is purchased.
        /// </summary>
        public void OnBuyButtonClick()
        {
            ShowWaitPopup();

            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            // Gems stay locked until a purchase callback runs; OnBuyFail unlocks them.
            mainMenu.LockGems();

            _salesSystem.Purchase(saleDynamicModel.id, OnBuySuccess, OnBuyFail);
        }

        private void ShowWaitPopup()
        {          
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            waitPopup.Show();
        }

        /// <summary>
        /// Runs as the success callback of SalesSystem.Purchase, with the popup's fields still
        /// holding the shown sale.
        /// </summary>
        private void OnBuySuccess(CallPurchaseSale call)
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.Hide();

            GameObject gemsWidgetGo = WidgetPool.instance.getObject("FlyingGemsWidget", true);
            FlyingResourceWidget gemsWidget = gemsWidgetGo.GetComponent<FlyingResourceWidget>();
            gemsWidget.Init(transform.position);

            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            mainMenu.RefreshBoosterInventoryNotificationIcon();

            // The bought sale is removed from both the player's dynamic model and the sales
            // warehouse before the local tier sale is handled.
            _gameDynamicModel.RemoveSale(saleDynamicModel.id);
            _salesWarehouse.Unregister(saleDynamicModel.id);
            if (_localSaleTierSale != null)
            {
                // If the bought sale is the local tier sale, a new local sale is set one day after
                // the current server time; if not, the local tier sale is added to the player's
                // sales and registered in the warehouse.
                if(_localSaleTierSale.Id == saleDynamicModel.id)
                {
                    DateTime currentTime = _serverTimeController.GetServerTime();
                    TaskCreateLocalSale.SetNewSale(_localSaleTierStaticModel, currentTime.AddDays(1));
                }
                else
                {
                    _gameDynamicModel.sales.Add(_localSaleTierSale.Id, _localSaleTierSale.Data);
                    _salesWarehouse.RegisterAndResolve(_localSaleTierSale.Id, _localSaleTierSale);
                }
            }
            // CheckSale runs only after the sale lists have been updated.
            mainMenu.CheckSale();

            _gameController.RefreshPremiumResearches();

            //Farm system need to refresh researches when depends on quantity of cards
            if (_saleInfoStaticModel.card_ids != null)
            {
                // Each card's research type triggers a refresh on every farm, so cards sharing a
                // type refresh that type more than once.
                for (int i = 0; i < _saleInfoStaticModel.card_ids.Length; ++i)
                {
                    string cardId = _saleInfoStaticModel.card_ids[i];
                    ResearchModel researchModel = _gameController.model.GetResearchByTemplateId(cardId);
                    ResearchStaticModel.eResearchType cardsType = researchModel.staticModel.type;
                    RefreshResearches(cardsType);
                }
            }

            // Hiding starts the out animation path, which clears the models.
            Hide();            
        }

        private void OnBuyFail()
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.Hide();

            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            mainMenu.UnlockGems();
        }

        private void StopRefreshTimeLeft()
        {
            if(_refreshTimeLeftCoroutine != null)
            {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }
        }

        /// <summary>
        /// Polls the server timestamp every 0.2 seconds and writes the remaining time as a clock
        /// from seconds up to hours, e.g. end_time 5000 and server time 4940 shows 60 seconds.
        /// </summary>
        private IEnumerator RefreshTimeLeft()
        {
            int timeLeft = 1000; //Hack to have a funky number during first frame.

            // The loop ends after the first zero or negative value is shown, so the label keeps
            // that last value.
            while (timeLeft > 0)
            {
                int currentTime = _serverTimeController.GetServerTimestamp();
                timeLeft = saleDynamicModel.end_time - currentTime;
                timeLeftLabel.text = timeLeft.ToCronometer(TIME_UNIT.SECS, TIME_UNIT.HOURS);
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Uses the store's native price when native in-apps are loaded and the sku is known,
        /// otherwise "$ " plus the static pseudoprice.
        /// </summary>
        private void SetPrice()
        {
            string priceString;

            if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(_inAppStaticModel.sku))
            {
                zaltanix.inapp.NativeInApp nativeInApp = _nativeInAppSystem.nativeInApps[_inAppStaticModel.sku];

                // A zero native price shows the localized free label instead of an amount.
                if (nativeInApp.priceValue == 0f)
                {
                    priceString = Language.Get("BU_SHOP_FREE", "BUILDER");
                }
                else if (string.IsNullOrEmpty(nativeInApp.currencySymbol))
                {
                    // Without a currency symbol the store's own price string is shown as given.
                    priceString = nativeInApp.price;
                }
                else
                {
                    priceString = nativeInApp.currencySymbol + " " + nativeInApp.priceValue.ToString();
                }
            }
            else
            {
                priceString = "$ " + _inAppStaticModel.pseudoprice.ToDotSeparated();
            }

            buyButton.label.text = priceString;
        }

        /// <summary>
        /// Refreshes the given research type on every farm model held by the farm system.
        /// </summary>
        private void RefreshResearches(ResearchStaticModel.eResearchType researchType)
        {
            for (int i = 0; i < _farmSystem.modelManager.models.Count; ++i)
            {
                FarmModel farmModel = _farmSystem.modelManager.models[i];
                _farmSystem.RefreshResearch(farmModel, researchType);
            }
        }
    }
}
