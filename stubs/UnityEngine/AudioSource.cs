// Stand-in for Unity's AudioSource: nothing is heard; each clip played is printed and recorded.
// Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static AudioSource() { Host.resetting += () => played.Clear(); }

        public static readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            Debug.Log("[Audio] " + clip.name);
        }
    }
}
