/*
 * Pops a widget in by scaling it from zero to full size, and out by scaling it to zero and then
 * deactivating it, each over ANIMATION_TIME seconds with DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class InfoWidget : MonoBehaviour
    {
        private const float ANIMATION_TIME = 0.2f;

        public void Show()
        {
            // Killing running tweens first keeps a pending hide from deactivating the widget after
            // it has been shown again.
            transform.DOKill();
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, ANIMATION_TIME);
        }

        public void Hide()
        {
            if (!gameObject.activeSelf) return;
            transform.DOScale(0f, ANIMATION_TIME).OnComplete(HideNow);
        }

        public void HideNow()
        {
            gameObject.SetActive(false);
        }
    }
}
