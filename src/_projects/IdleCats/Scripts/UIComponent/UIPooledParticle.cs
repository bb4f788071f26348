/*
 * Returns its object to the widget pool on the first frame its particle effect is no longer
 * playing.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class UIPooledParticle : MonoBehaviour
    {
        public ParticleSystem effect;

        private void Update()
        {
            if (!effect.isPlaying) WidgetPool.instance.returnObject(gameObject);
        }
    }
}
