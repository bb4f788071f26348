/*
 * Shows a timed sale button. Show looks up the sale's static data using the id of the dynamic
 * model set beforehand, picks the icon from that data's popup color, and starts a countdown
 * coroutine that rewrites the label from server time. When the countdown reaches zero, or Hide is
 * called, the widget deactivates, drops both models and stops the coroutine. Clicking opens the
 * sale popup with the same dynamic model. SetSaleDynamicModel must be called before Show, because
 * Show reads its id.
 */
using System.Collections;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using TMPro;
using UnityEngine;
using zaltanix.coreserver;
using zaltanix.coreserver.controllers;
using zaltanix.injection;
using zaltanix.ui;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.idlecats
{
    public class SaleButtonWidget : BasicButton
    {
        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private ServerTimeController _serverTimeController;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private GameStaticModel _gameStaticModel;

        public TextMeshProUGUI timeLeftLabel;
        public ParticleSystem fx;

        private Coroutine _refreshTimeLeftCoroutine;
        private SaleInfoStaticModel _saleInfoStaticModel;

        public SaleDynamicModel saleDynamicModel { get; private set; }

        public void SetSaleDynamicModel(SaleDynamicModel newSaleDynamicModel)
        {
            saleDynamicModel = newSaleDynamicModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            _saleInfoStaticModel = _gameStaticModel.GetSaleInfo(saleDynamicModel.id);

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_offer_" + _saleInfoStaticModel.popup_color);

            // A coroutine can only start when the object is active in the hierarchy.
            // SetActive(true) above is not enough if a parent is inactive, so in that case the
            // effect and the countdown are skipped.
            if (gameObject.activeInHierarchy)
            {
                fx.Play();
                // Stopping any running countdown first keeps a repeated Show from running two
                // countdowns at once.
                StopRefreshTimeLeft();
                _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            saleDynamicModel = null;
            _saleInfoStaticModel = null;
            StopRefreshTimeLeft();
        }

        public void OnButtonClick()
        {
            SalePopup salePopup = _menuProvider.GetMenuNow<SalePopup>("SalePopup");
            salePopup.SetSaleDynamicModel(saleDynamicModel);
            salePopup.Show();
        }

        private void StopRefreshTimeLeft()
        {
            if (_refreshTimeLeftCoroutine != null)
            {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }
        }

        private IEnumerator RefreshTimeLeft()
        {
            // This starts positive only so the loop body runs at least once; the real value comes
            // from the first pass.
            int timeLeft = 1000;

            while (timeLeft > 0)
            {
                int currentTime = _serverTimeController.GetServerTimestamp();
                // The remaining time is end_time minus server time, in the server timestamp's
                // unit. For example, end_time 5000 at server time 4990 gives 10. The label updates
                // every 0.2 s until the difference is zero or negative, then Hide runs.
                timeLeft = saleDynamicModel.end_time - currentTime;
                timeLeftLabel.text = timeLeft.
                    ToCronometer(ExtensionMethods.TIME_UNIT.HOUR, ExtensionMethods.TIME_UNIT.SECOND);
                yield return new WaitForSeconds(0.2f);
            }

            Hide();
        }
    }
}
