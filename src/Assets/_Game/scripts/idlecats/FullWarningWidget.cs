/*
 * Warning widget that reports its clicks to one callback, passing itself so the handler can read
 * typeIndex. Until SetClickCallback runs, clicks do nothing.
 */
using UnityEngine.Events;

namespace zaltanix.idlecats
{
    public class FullWarningWidget : ShownWidget
    {
        public int typeIndex;

        private UnityAction<FullWarningWidget> _clickCallback;

        public void SetClickCallback(UnityAction<FullWarningWidget> callback)
        {
            _clickCallback = callback;
        }

        public void OnButtonClick()
        {
            if (_clickCallback != null) _clickCallback(this);
        }
    }
}
