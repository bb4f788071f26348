/*
 * Gives a button frame press feedback. Pressing shrinks it to 90% and darkens its color, and
 * releasing restores scale 1 and the rest color, each tween taking 0.1 seconds. The rest color is
 * taken from the frame in Awake unless SetOriginalColor replaces it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    public class IdleCatsButtonTween : MonoBehaviour
    {
        private const float TWEEN_DURATION = 0.1f;
        private const float PRESSED_SCALE = 0.9f;
        private const float PRESSED_SHADE = 0.8f;

        public Image frame;

        private Color _originalColor;

        private void Awake()
        {
            _originalColor = frame.color;
        }

        public void SetOriginalColor(Color color)
        {
            _originalColor = color;
        }

        public void OnPointerDown()
        {
            Color c = _originalColor;
            // Only RGB is scaled and alpha is kept: (1, 0.5, 0.25, 1) becomes (0.8, 0.4, 0.2, 1).
            TweenFrame(PRESSED_SCALE, new Color(c.r * PRESSED_SHADE, c.g * PRESSED_SHADE, c.b * PRESSED_SHADE, c.a));
        }

        public void OnPointerUp()
        {
            TweenFrame(1f, _originalColor);
        }

        private void TweenFrame(float scale, Color color)
        {
            frame.transform.DOScale(scale, TWEEN_DURATION);
            frame.DOColor(color, TWEEN_DURATION);
        }
    }
}
