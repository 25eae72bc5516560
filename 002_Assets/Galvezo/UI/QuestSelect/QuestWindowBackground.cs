/*
 * Tints every background image and, when an animation image is assigned, starts an endless upward
 * scroll of that image plus one copy placed a screen height below it. SetColor fills the transform
 * list, and Update then moves each entry in that list every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect {
    class QuestWindowBackground : MonoBehaviour {
        [SerializeField]
        private Image[] backgroundImages;
        [SerializeField, Space]
        private float animationSpeed;
        [SerializeField]
        private Image animationImage;

        /// <summary>
        /// Captured when SetColor runs. It serves as both the wrap threshold and the reset offset.
        /// </summary>
        private int screenHeight;
        private List<RectTransform> animationTransfroms = new List<RectTransform>();

        public void SetColor(Color color) {
            foreach (var image in backgroundImages) {
                image.color = color;
            }

            if (animationImage == null) return;
            screenHeight = Screen.height;
            animationTransfroms.Add(animationImage.rectTransform);

            // Animation用背景の複製
            var copy = Instantiate(animationImage, animationImage.transform.parent, false);
            copy.rectTransform.anchoredPosition = new Vector2(0, -screenHeight);
            animationTransfroms.Add(copy.rectTransform);
        }

        private void Update() {
            // 下から画像が流れるアニメーション
            animationTransfroms.ForEach(x =>
                {
                    // An image that has risen more than one screen height is sent back to one
                    // screen height below. With a height of 1080 it jumps from above 1080 to
                    // -1080. x is set to 0 on every frame.
                    if (x.anchoredPosition.y > screenHeight) {
                        x.anchoredPosition = new Vector2(0, -screenHeight);
                    } else {
                        x.anchoredPosition = new Vector2(0, x.anchoredPosition.y + Time.deltaTime * animationSpeed);
                    }
                });
        }
    }
}
