/*
 * Moves an image material's texture offset at uvAnimationRate units per second, starting from zero
 * when StartAnimation is called. With the default rate it moves one unit in V each second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    public class ScrollingEffectMgr : MonoBehaviour
    {
        public Image pattern;
        public Vector2 uvAnimationRate = new Vector2(0.0f, 1.0f);

        private bool _isAnimating;

        public void StartAnimation()
        {
            pattern.material.mainTextureOffset = Vector2.zero;
            _isAnimating = true;
        }

        private void Update()
        {
            if (_isAnimating)
            {
                pattern.material.mainTextureOffset += uvAnimationRate * Time.deltaTime;
            }
        }
    }
}
