// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, RenderBuffer, FilterMode and RenderTextureFormat: sizes and settings are kept; no pixels are drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        RGB565 = 4,
        R8 = 16,
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        public int width { get { return w; } }
        public int height { get { return h; } }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    // A blank texture; its size is set by the stand-in that makes it (Sprite: 1 x 1).
    public sealed class Texture2D : Texture
    {
    }

    // Names a colour or depth buffer of a render texture; holds nothing.
    public struct RenderBuffer
    {
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> temporaries = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width;
            h = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; private set; }

        internal RenderTextureFormat format;

        internal bool created;

        public RenderBuffer colorBuffer { get { return default(RenderBuffer); } }

        public RenderBuffer depthBuffer { get { return default(RenderBuffer); } }

        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.ARGB32);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (temporaries)
            {
                for (int i = 0; i < temporaries.Count; i++)
                {
                    var t = temporaries[i];
                    if (t.w == width && t.h == height && t.depth == depthBuffer && t.format == format)
                    {
                        temporaries.RemoveAt(i);
                        return t;
                    }
                }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        /// <summary>
        /// Unity frees temporaries that stay unused for a few frames. Here a released texture stays
        /// in the list until a request with the same size, depth and format takes it.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            lock (temporaries)
            {
                if (!temporaries.Contains(temp)) temporaries.Add(temp);
            }
        }
    }
}
