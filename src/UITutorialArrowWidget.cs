/*
 * Places a tutorial arrow at a point, or over a target transform, and bobs it back and forth along
 * its local X axis in an endlessly looping tween. ShowArrow stores the position and angle; if the
 * menu is already visible it applies them at once, otherwise it calls the base Show.
 */
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class UITutorialArrowWidget : BasicMenu
    {
        public RectTransform arrowOutTransform;
        public RectTransform arrowLocalTransform;
        public RectTransform arrowTransform;

        private const float TWEEN_DURATION = 0.5f;
        private const float TWEEN_DISTANCE = 60f;

        private Sequence _sequence;
        private Vector3 _position;
        private float _arrowAngle;

        public void ShowArrow(Transform targetTransform, float newArrowAngle)
        {
            Vector3 worldPoint = targetTransform.position;
            // Converts the target's world position into this widget's local space before storing
            // it as the arrow's position.
            Vector3 localPoint = GetComponent<RectTransform>().InverseTransformPoint(worldPoint);

            ShowArrow(localPoint, newArrowAngle);
        }

        public void ShowArrow(Vector3 position, float newArrowAngle)
        {
            _position = position;
            _arrowAngle = newArrowAngle;

            if(isVisible)
                OnInAnimationStart();
            else
                Show();
        }

        public void OnInAnimationStart()
        {
            // Built once and kept alive (auto-kill off, infinite loops), so later calls only
            // reposition and replay it: 60 units out in 0.5 s with OutQuad, then back to 0 with
            // InQuad, a 1 s cycle.
            if(_sequence == null)
            {
                _sequence = DOTween.Sequence();
                _sequence.Append(arrowTransform.DOLocalMoveX(TWEEN_DISTANCE, TWEEN_DURATION).SetEase(Ease.OutQuad));
                _sequence.Append(arrowTransform.DOLocalMoveX(0, TWEEN_DURATION).SetEase(Ease.InQuad));
                _sequence.Pause();
                _sequence.SetAutoKill(false);
                _sequence.SetLoops(-1);
            }

            arrowOutTransform.localPosition = _position;
            arrowOutTransform.localRotation = Quaternion.Euler(0, 0, _arrowAngle);

            // Puts the inner arrow back at its origin so the bobbing starts from the new anchor.
            arrowTransform.localPosition = Vector3.zero;

            _sequence.Play();
        }
    }
}
