/*
 * An Image that picks its sprite from a serialized list by index and can optionally resize itself
 * to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Galvezo.UI
{
    public class MultiSpriteImage : Image
    {
        public int Index { get; private set; }

        [SerializeField]
        private List<Sprite> sprites = new List<Sprite>();

        [SerializeField]
        private bool resize = false;

        public int SpriteImageCount
        {
            get { return sprites.Count; }
        }

        public void ChangeSprite(int index)
        {
            // 設定している状態を無しにできるように
            if (index < 0 || sprites.Count < index + 1)
            {
                // A negative or out-of-range index hides the image and leaves Index unchanged.
                enabled = false;
                return;
            }
            enabled = true;
            
            Index = index;
            sprite = sprites[Index];
            if(resize)
                SetNativeSize();
        }
    }
}
