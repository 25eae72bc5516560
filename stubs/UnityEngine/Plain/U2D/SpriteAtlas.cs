// Stand-in for UnityEngine.U2D.SpriteAtlas and SpriteAtlasManager: an atlas holds a blank sprite for every name it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        List<Sprite> sprites = new List<Sprite>();

        internal override Object CloneObject()
        {
            var copy = (SpriteAtlas)base.CloneObject();
            copy.sprites = new List<Sprite>(sprites);
            return copy;
        }

        public int spriteCount
        {
            get { return sprites.Count; }
        }

        /// <summary>
        /// Each call hands back the same stored sprite. Unity's GetSprite returns a new clone of
        /// the matching sprite every time.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            Sprite found = sprites.Find(s => s != null && s.name == name);
            if (found == null)
            {
                found = new Sprite();
                found.name = name;
                sprites.Add(found);
            }
            return found;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, this.sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = this.sprites[i];
            return n;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
    }
}
