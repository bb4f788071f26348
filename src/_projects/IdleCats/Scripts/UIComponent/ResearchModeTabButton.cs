/*
 * Radio-style tab button whose selected and deselected looks are applied by two paused, reusable
 * DOTween sequences handed to the base class. The two frame colors are read from the color library
 * once and cached in static fields shared by every instance, while each instance builds its own
 * sequences on its first Show.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zaltanix.Core.Game.Utils;
using Zenject;

namespace zaltanix.idlecats
{
    public class ResearchModeTabButton : RadioButton
    {
        public Image frame;
        public IdleCatsButtonTween buttonTween;

        [Inject]
        private ColorLibrary _colorLibrary;

        private static Color _frameSelectedColor;
        private static Color _frameDeselectedColor;
        /// <summary>
        /// Static, so the first instance that calls Show sets the colors for every tab, and later
        /// instances reuse them.
        /// </summary>
        private static bool _isStaticInitialized;

        /// <summary>
        /// Per instance, so each tab builds its own pair of sequences only once, however often Show
        /// is called.
        /// </summary>
        private bool _isTabInitialized;

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isStaticInitialized)
            {
                _frameSelectedColor = _colorLibrary.GetAssociatedColor("researchModeTabButtonSelected");
                _frameDeselectedColor = _colorLibrary.GetAssociatedColor("researchModeTabButtonDeselected");
                _isStaticInitialized = true;
            }

            if (!_isTabInitialized)
            {
                _isTabInitialized = true;
                Sequence selectedSequence = DOTween.Sequence();
                // Each sequence holds a single callback that sets the frame color, passes it to
                // the button tween as its base color, and resets the tween frame's scale to one.
                selectedSequence.AppendCallback(delegate
                {
                    frame.color = _frameSelectedColor;

                    buttonTween.SetOriginalColor(_frameSelectedColor);
                    buttonTween.frame.transform.localScale = Vector3.one;
                });
                // Paused so the sequence does not run when it is created, and kept from auto-kill
                // so it stays valid and can be replayed after completing.
                selectedSequence.Pause();
                selectedSequence.SetAutoKill(false);
                SetSelectedTween(selectedSequence);

                Sequence deselectedSequence = DOTween.Sequence();
                deselectedSequence.AppendCallback(delegate
                {
                    frame.color = _frameDeselectedColor;

                    buttonTween.SetOriginalColor(_frameDeselectedColor);
                    buttonTween.frame.transform.localScale = Vector3.one;
                });
                deselectedSequence.Pause();
                deselectedSequence.SetAutoKill(false);
                SetDeselectedTween(deselectedSequence);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
