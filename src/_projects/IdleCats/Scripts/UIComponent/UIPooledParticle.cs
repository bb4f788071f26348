using UnityEngine;

namespace zaltanix.idlecats
{
    /// <summary>A pooled UI effect: back in the WidgetPool once its particles stop.</summary>
    public class UIPooledParticle : MonoBehaviour
    {
        public ParticleSystem effect;

        private void Update()
        {
            if (!effect.isPlaying) WidgetPool.instance.returnObject(gameObject);
        }
    }
}
