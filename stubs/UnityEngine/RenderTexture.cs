// Stand-in for Unity's RenderTexture and Graphics.Blit: temporaries are counted while they are live,
// and each blit is recorded; no pixels exist. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private bool _temporary;

        static RenderTexture() { Host.resetting += () => liveTemporaries = 0; }

        public static int liveTemporaries { get; private set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        internal bool released { get; private set; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            // Every call makes a new texture, while Unity may return a pooled one, released
            // earlier, that has matching settings.
            liveTemporaries++;
            return new RenderTexture(width, height, depthBuffer) { _temporary = true, name = "TempBuffer " + liveTemporaries };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            if (!temp._temporary || temp.released)
            {
                Debug.LogError("Attempting to release RenderTexture that was not gotten as a temp buffer");
                return;
            }
            temp.released = true;
            liveTemporaries--;
        }
    }

    public static class Graphics
    {
        public sealed class BlitRecord
        {
            public Texture source;
            public RenderTexture dest;
            public Material material;
        }

        static Graphics() { Host.resetting += () => blits.Clear(); }

        public static readonly List<BlitRecord> blits = new List<BlitRecord>();

        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (source is RenderTexture s && s.released || dest != null && dest.released)
                Debug.LogError("Graphics.Blit with a released temporary RenderTexture");
            blits.Add(new BlitRecord { source = source, dest = dest, material = mat });
        }
    }
}
