/*
 * Widget that hides itself showTime seconds after each Show; showing it again cancels the pending
 * hide, so the countdown restarts.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class TimedWidget : ShownWidget
    {
        public float showTime = 3f;

        private Coroutine _hiding;

        public override void Show()
        {
            // Activation has to come before StartCoroutine, because Unity refuses to start
            // coroutines on an inactive GameObject.
            base.Show();
            if (_hiding != null) StopCoroutine(_hiding);
            _hiding = StartCoroutine(HideLater());
        }

        private IEnumerator HideLater()
        {
            yield return new WaitForSeconds(showTime);
            _hiding = null;
            Hide();
        }
    }
}
