/*
 * Shows rarity as a row of star objects and can attach itself under an icon frame.
 */
using System.Collections.Generic;
using UnityEngine;
using SolteRex;
using Galvezo.Generic;

namespace Galvezo.Icon
{
    /// <summary>
    /// レアリティスター
    /// </summary>
    public class RarityStar : MonoBehaviour
    {
        private const float starRadius = 6.25f;
        private CharacterRarity rarity;

        [SerializeField] private List<GameObject> stars = new List<GameObject>();

        public CharacterRarity Rarity
        {
            set
            {
                // Stars update only on a change. The field starts at the enum's default, so
                // setting that value first leaves the stars as laid out in the scene.
                if(this.rarity != value)
                {
                    SetRarity(value);
                }
                this.rarity = value;
            }
            get
            {
                return this.rarity;
            }
        }
        private void SetRarity(CharacterRarity rarity)
        {
            for (int i = 0; i < this.stars.Count; i++)
            {
                // Stars up to and including the rarity index turn on: rarity 0 shows one star and
                // rarity 2 shows three.
                this.stars[i].SetActive(i <= (int)rarity);
            }
        }

        public void Set(int rarity)
        {
            this.Rarity = Generic.Deserializer.ToCharacterRarity(rarity);
        }

        public void SetTransform(RectTransform iconframe)
        {
            this.transform.SetParent(iconframe.transform);
            // Places the stars at the frame's bottom edge, scaled to a 160-unit base: height 160
            // gives y -80 and scale 1, and height 80 gives y -40 and scale 0.5.
            var y    = -(iconframe.rect.height / 2f);
            var size = iconframe.rect.height / 160;

            var rt   = this.gameObject.GetComponent<RectTransform>();
            rt.localPosition = new Vector3(0, y);
            rt.localScale    = new Vector3(size, size, size);
        }
    }
}
