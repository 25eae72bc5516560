/*
 * Instance-based way to spawn an effect at an offset with identity rotation through Generator. It
 * returns a handle that destroys the effect's root on Dispose; this EffectDisposable is separate
 * from Generator's private one.
 */
using System;
using UnityEngine;

namespace Galvezo.Effect
{
    public class GeneratorObject
    {
        public IDisposable Generate(string name, Transform parent, Vector3 offset)
        {
            return new EffectDisposable(Generator.Generate(name, parent, offset, Quaternion.identity).gameObject);
        }
    }

    class EffectDisposable : IDisposable
    {
        GameObject effect;
        public EffectDisposable(GameObject obj)
        {
            effect = obj;
        }
        public void Dispose()
        {
            GameObject.Destroy(effect);
        }
    }
}
