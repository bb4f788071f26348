/*
 * Unity image effect that shrinks the camera image by a power of two, runs the blur material over
 * it a set number of times, then writes the result out.
 */
using UnityEngine;

namespace Zaltanix.Core.ImageEffects
{
    public class BlurEffect : MonoBehaviour
    {
        [Range(0, 10)]
        public int iterations;

        [Range(0, 4)]
        public int downResolution;

        public Material blurMaterial;

        void OnRenderImage(RenderTexture src, RenderTexture dst)
        {
            // Each step of downResolution halves both sides: a 1920x1080 source at 2 gives
            // 480x270.
            int width = src.width >> downResolution;
            int height = src.height >> downResolution;

            RenderTexture renderTexture = RenderTexture.GetTemporary(width, height);
            Graphics.Blit(src, renderTexture);

            // Each pass blits into a fresh temporary and releases the previous one, so only one is
            // held at a time; with zero iterations, the shrunk copy is written out unblurred.
            for(int i = 0; i < iterations; i++)
            {
                RenderTexture blurredTexture = RenderTexture.GetTemporary(width, height);
                Graphics.Blit(renderTexture, blurredTexture, blurMaterial);
                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = blurredTexture;
            }

            Graphics.Blit(renderTexture, dst);
            RenderTexture.ReleaseTemporary(renderTexture);
        }
    }
}
