using System.Collections;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>A menu opened by name through MenuProvider. Showing and hiding it plays its in and out
    /// animations, whose events send OnInAnimationStart and OnOutAnimationStart to its scripts.</summary>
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
            StopHiding();
            isVisible = true;
            gameObject.SetActive(true);
            SendAnimationEvents(true);
        }

        /// <summary>Plays the out animation; the menu is deactivated when it ends.</summary>
        public void Hide()
        {
            if (!isVisible) return;
            isVisible = false;
            SendAnimationEvents(false);
            if (gameObject.activeInHierarchy) _hiding = StartCoroutine(DeactivateAfterAnimation());
            else gameObject.SetActive(false);
        }

        /// <summary>Hides the menu at once, with no out animation to wait for.</summary>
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

        /// <summary>The menu is on top again (the popup over it closed).</summary>
        public virtual void GetFocus() { }

        /// <summary>A popup opened over the menu.</summary>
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
