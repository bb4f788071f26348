/*
 * Handles a tapped drone. The first tap plays the Die animation, records quest, achievement and
 * catch counts, and pays a prize. Black drones always pay cash through the gift widget. Gold
 * drones roll between a cash offer and a gems offer, whose amount comes from a server call. Each
 * prize appears after a one-second coroutine delay, isProcessing stays true until then, and Show
 * and Hide reset the per-appearance flags.
 */
using zaltanix.ui;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats
{
    public class DroneController : MonoBehaviour
    {
        public enum eAction
        {
            Idle,
            Die
        }

        public enum eType
        {
            BLACK = 0,
            GOLD = 1
        }

        public Animator animator;
        public eType type;
        public Transform cachedTransform;

        [Inject]
        private DroneSystem _droneSystem;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private FarmSystem _farmSystem;
        [Inject]
        private GameController _gameController;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private DiContainer _zenject;
        [Inject]
        private MusicSystem _musicSystem;
        [Inject]
        private BadgesDispatcher _badgesDispatcher;

        [HideInInspector]
        public eAction currentAction;
        /// <summary>
        /// True from the tap until the prize UI opens or the gems request fails.
        /// </summary>
        public bool isProcessing;
        [HideInInspector]
        public float lifeTimeLeft;

        /// <summary>
        /// Stays true until Show or Hide, so each appearance pays at most one prize.
        /// </summary>
        private bool _processed;
        private double _prizeAmount;
        /// <summary>
        /// Together with _waitMenu, gates the gems popup: it opens only when the server reply and
        /// the one-second delay have both finished.
        /// </summary>
        private bool _waitServer;
        private bool _waitMenu;

        public DroneController()
        {

        }

        public void Show()
        {
            gameObject.SetActive(true);
            isProcessing = false;
            _processed = false;
            _waitServer = false;
            _waitMenu = false;
            _prizeAmount = 0;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            isProcessing = false;
            _processed = false;
            _waitServer = false;
            _waitMenu = false;
            _prizeAmount = 0;
        }

        public void PlayAction(eAction action)
        {
            currentAction = action;
            TriggerAnim(action.ToString());
        }

        private void TriggerAnim(string name)
        {
            animator.SetTrigger(name);
        }

        public void OnDroneClick()
        {
            // Ignored while a prize is pending or after this appearance has already paid.
            if (isProcessing || _processed)
            {
                return;
            }
            isProcessing = true;
            _processed = true;

            PlayAction(eAction.Die);
            _musicSystem.PlayDroneTap(type);
            lifeTimeLeft = 2.0f;
            // Drops the root transform to y = 0, directly below the animator's object.
            Vector3 pos = animator.gameObject.transform.position;
            pos.y = 0;
            cachedTransform.position = pos;

            _gameController.IncreaseQuestProgress(LocalQuestModel.eType.BIRD_CATCH_1, 1);
            _badgesDispatcher.IncrementAchievement("BIRD_CATCH", 1, 5);
            _gameController.model.dronesCaught++;

            ClaimPrize();
        }

        public void ClaimPrize()
        {
            DroneStaticModel droneModel = _gameStaticModel.GetDrone(type.ToString());
            switch (type)
            {
                case eType.BLACK:
                    {
                        _prizeAmount = CalculateCashPrize(droneModel);
                        StartCoroutine(WaitAndShowPrize(ShowGiftWidget));
                        break;
                    }
                case eType.GOLD:
                    {
                        // A 0 to 100 roll at or below cash_probability gives cash. For example, 30
                        // means about a 30% chance of cash and 70% of gems.
                        float value = UnityEngine.Random.Range(0f, 100f);
                        if (value <= droneModel.cash_probability)
                        {
                            _prizeAmount = CalculateCashPrize(droneModel);
                            StartCoroutine(WaitAndShowPrize(ShowCashVideoPopup));
                        }
                        else
                        {
                            // Both flags start raised. The coroutine clears the menu flag after
                            // one second, the server callback clears the server flag, and each
                            // then calls TryShowGemsVideoPopup, so the popup opens once, on
                            // whichever finishes last.
                            _waitMenu = true;
                            _waitServer = true;
                            StartCoroutine(WaitAndShowPrize(TryShowGemsVideoPopup));
                            CallDroneKill call = _zenject.Resolve<CallDroneKill>();
                            call.Call((callObject) =>
                            {
                                _prizeAmount = ((CallDroneKill)callObject).prizeGems;
                                _waitServer = false;
                                TryShowGemsVideoPopup();
                            }, (callObject) =>
                            {
                                // On failure only isProcessing is cleared. _waitServer stays
                                // raised, so no gems popup opens for this drone.
                                isProcessing = false;
                            });
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Scales current earnings by a random multiplier from a tier picked with cumulative
        /// probabilities, then by the research bonus. With probabilities 50, 30, 20, a roll of 65
        /// passes 50 and falls below 80, choosing tier 1. With earnings 1000, a drawn multiplier of
        /// 3 and bonus 0.25, the prize is 1000 × 3 × 1.25 = 3750.
        /// </summary>
        private double CalculateCashPrize(DroneStaticModel droneStaticModel)
        {
            double minAmount = _farmSystem.GetMoneyEarningsWithMinimum();
            float value = UnityEngine.Random.Range(0f, 100f);
            float acum = 0;
            // Stays 0 when the roll is not below any running total, such as a roll of exactly 100
            // when the probabilities sum to 100.
            int index = 0;
            for (int i = 0; i < droneStaticModel.probabilities.Length; i++)
            {
                acum += droneStaticModel.probabilities[i];
                if (value < acum)
                {
                    index = i;
                    break;
                }
            }
            float min = droneStaticModel.min_amount[index];
            float max = droneStaticModel.max_amount[index];
            float randomMultiplier = UnityEngine.Random.Range(min, max);
            float researchMultiplier = 1.0f + _gameController.model.crowRewardBonusMultiplier;
            return minAmount * randomMultiplier * researchMultiplier;
        }

        private void ShowGiftWidget()
        {
            // Black-drone prize: the money is added at once, then the widget shows the same
            // amount.
            _gameController.model.AddMoney(_prizeAmount);
            MainMenu menu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            menu.birdGiftWidget.SetMoney(_prizeAmount);
            menu.birdGiftWidget.Show();

            _musicSystem.PlayUISound("ui_coins_quak", string.Empty);
            isProcessing = false;
        }

        private void ShowCashVideoPopup()
        {
            // The gold cash offer only opens the popup with the amount; no money is added here.
            BirdVideoPopup popup = _menuProvider.GetMenuNow<BirdVideoPopup>("BirdVideoPopup");
            popup.SetGift(BirdVideoPopup.eGiftType.GOLD, _prizeAmount);
            popup.Show();
            isProcessing = false;
        }

        private void TryShowGemsVideoPopup()
        {
            if (!_waitServer && !_waitMenu)
            {
                ShowGemsVideoPopup();
            }
        }

        private void ShowGemsVideoPopup()
        {
            BirdVideoPopup popup = _menuProvider.GetMenuNow<BirdVideoPopup>("BirdVideoPopup");
            popup.SetGift(BirdVideoPopup.eGiftType.GEMS, _prizeAmount);
            popup.Show();
            isProcessing = false;
        }

        /// <summary>
        /// Raises _waitMenu, waits one second of scaled time, clears the flag and runs the given
        /// display step.
        /// </summary>
        private IEnumerator WaitAndShowPrize(Action showAction)
        {
            _waitMenu = true;
            yield return new WaitForSeconds(1.0f);
            _waitMenu = false;
            showAction();
        }
    }
}
