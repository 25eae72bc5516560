/*
 * A UniRx ObjectPool of damage Text components. New instances are cloned from the prefab and
 * parented under the given transform, and the base pool handles renting, returning and shrinking.
 */
using UniRx.Toolkit;
using UnityEngine;

namespace Galvezo.Effect.Damage
{
    public class TextPool : ObjectPool<Text>
    {
        private readonly Transform parenTransform;
        private readonly Text prefab;

        public TextPool(Transform parenTransform, Text prefab)
        {
            this.parenTransform = parenTransform;
            this.prefab = prefab;
        }
        
        /// <summary>
        /// The base pool calls this when Rent finds no idle instance.
        /// </summary>
        protected override Text CreateInstance()
        {
            var text = GameObject.Instantiate(prefab);
            text.transform.SetParent(parenTransform);
            return text;
        }
    }
}
