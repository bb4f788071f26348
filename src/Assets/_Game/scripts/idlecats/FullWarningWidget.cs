using UnityEngine.Events;

namespace zaltanix.idlecats
{
    /// <summary>Warns that a farm's crop or vehicles are full; its click calls back with itself. typeIndex is the farm's index.</summary>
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
