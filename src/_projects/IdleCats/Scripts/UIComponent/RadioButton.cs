/*
 * A button meant for a group. A click only passes the button to the callback set by the owner,
 * which decides the selection. Select and Deselect just restart the DOTween sequences handed in,
 * and the index lets the owner tell buttons apart.
 */
using DG.Tweening;
using UnityEngine.Events;

namespace zaltanix.idlecats
{
    public class RadioButton : BasicButton
    {
        private UnityAction<RadioButton> _callback;
        private Sequence _selectedTween;
        private Sequence _deselectedTween;

        public int index { get; private set; }

        /// <summary>
        /// The listener is registered once in Awake, so clicks before SetRadioButtonCallback is
        /// called do nothing.
        /// </summary>
        private void Awake()
        {
            onClick.AddListener(OnButtonClick);
        }

        public void SetIndex(int newIndex)
        {
            index = newIndex;
        }

        public void SetRadioButtonCallback(UnityAction<RadioButton> callback)
        {
            _callback = callback;
        }

        public void SetSelectedTween(Sequence tween)
        {
            _selectedTween = tween;
        }

        public void SetDeselectedTween(Sequence tween)
        {
            _deselectedTween = tween;
        }

        public void Select()
        {
            if (_selectedTween != null) _selectedTween.Restart();
        }

        public void Deselect()
        {
            if (_deselectedTween != null) _deselectedTween.Restart();
        }

        private void OnButtonClick()
        {
            if (_callback != null) _callback(this);
        }
    }
}
