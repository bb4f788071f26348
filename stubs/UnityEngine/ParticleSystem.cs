// Stand-in for Unity's ParticleSystem: Play and Stop (with the child systems, as Unity does) set
// whether it is playing; no particles exist. Not Unity's code.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying { get { return _playing && gameObject != null && gameObject.activeInHierarchy; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) p._playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p._playing = false; }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
