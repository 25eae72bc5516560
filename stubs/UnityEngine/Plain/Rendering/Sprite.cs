// Stand-in for UnityEngine.Sprite: a blank sprite over a blank texture; rect covers the texture, pivot is its centre (in pixels).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D tex;

        public Texture2D texture
        {
            get
            {
                if (tex == null) tex = new Texture2D { w = 1, h = 1 };
                return tex;
            }
        }

        public Rect rect
        {
            get { return new Rect(0, 0, texture.width, texture.height); }
        }

        public Vector2 pivot
        {
            get { return new Vector2(texture.width * 0.5f, texture.height * 0.5f); }
        }
    }
}
