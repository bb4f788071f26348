/*
 * A menu that is shown and hidden by activating its GameObject, with isVisible as the logical
 * state. Show activates it at once, Hide starts the out animation and deactivates after
 * ANIMATION_TIME, and HideNow deactivates at once. Animation starts are broadcast with SendMessage
 * so that other components on the object can react, and subclasses override the focus and button
 * hooks.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    public class BasicMenu : MonoBehaviour
    {
        private const float ANIMATION_TIME = 0.25f;

        [Inject]
        protected MenuController _menuController;

        private Coroutine _hiding;

        public bool isVisible { get; private set; }

        //---------------------------------------
        // Show and hide

        public void Show()
        {
            if (isVisible) return;
            // Cancels a pending deactivation, so showing during a hide's quarter second leaves the
            // menu active.
            StopHiding();
            isVisible = true;
            gameObject.SetActive(true);
            SendAnimationEvents(true);
        }

        public void Hide()
        {
            if (!isVisible) return;
            isVisible = false;
            SendAnimationEvents(false);
            // A coroutine cannot run on an inactive object, so an inactive menu is deactivated
            // directly.
            if (gameObject.activeInHierarchy) _hiding = StartCoroutine(DeactivateAfterAnimation());
            else gameObject.SetActive(false);
        }

        public void HideNow()
        {
            StopHiding();
            if (isVisible)
            {
                isVisible = false;
                SendAnimationEvents(false);
            }
            gameObject.SetActive(false);
        }

        protected virtual void SendAnimationEvents(bool show)
        {
            // SendMessage calls the method on every component of this GameObject and logs an error
            // if none has it.
            SendMessage(show ? "OnInAnimationStart" : "OnOutAnimationStart");
        }

        private IEnumerator DeactivateAfterAnimation()
        {
            yield return new WaitForSeconds(ANIMATION_TIME);
            _hiding = null;
            gameObject.SetActive(false);
        }

        private void StopHiding()
        {
            if (_hiding == null) return;
            StopCoroutine(_hiding);
            _hiding = null;
        }

        //---------------------------------------
        // Focus and buttons

        public virtual void GetFocus() { }

        public virtual void LoseFocus() { }

        public virtual void OnNativeBackButtonClick()
        {
            OnCloseButtonClick();
        }

        public virtual void OnCloseButtonClick()
        {
            Hide();
        }
    }
}
