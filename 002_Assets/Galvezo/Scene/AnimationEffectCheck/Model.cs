/*
 * Keeps a base model's Animator and a name-to-Transform table of its hierarchy, and rebinds
 * separately built skinned mesh parts to that hierarchy by bone name. SetBaseModel must run before
 * SetAllSkinnedMeshParts, because rebinding looks bones up in the table that SetBaseModel fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Galvezo.Scene.AnimationEffectCheck
{
    class Model
    {
        protected GameObject baseModel;
        protected readonly Dictionary<string, Transform> boneTransforms = new Dictionary<string, Transform>();

        public Animator BaseModelAnimator { get; private set; }

        public virtual void SetBaseModel(GameObject obj, Transform root)
        {
            this.baseModel = obj;

            BaseModelAnimator = baseModel.GetComponent<Animator>();

            SetupBoneTransforms(root);
        }

        public void SetAllSkinnedMeshParts(GameObject[] parts)
        {
            ApplySkinnedMeshParts(parts);
        }
        protected void ApplySkinnedMeshParts(GameObject[] parts)
        {
            if (parts == null)
            {
                return;
            }
            // Null entries are dropped, so unset part slots are simply skipped.
            parts = parts.Where(x => x != null).ToArray();
            foreach (var part in parts)
            {
                InitializeSkinnedMeshParts(part);
            }
        }

        protected SkinnedMeshRenderer FindPartsSkinnedMeshRenderer(GameObject go)
        {
            // Expects each part to have a child with the same name as the part that holds the
            // renderer; parts without one return null and are left untouched.
            var trans = go.transform.Find(go.name);
            if (trans == null)
            {
                return null;
            }
            return trans.gameObject.GetComponent<SkinnedMeshRenderer>();
        }

        protected Transform FindBoneTransform(string name)
        {
            Transform ret = null;
            // An unknown name gives null rather than throwing.
            if (boneTransforms.TryGetValue(name, out ret) == false)
            {
                return null;
            }
            return ret;
        }

        protected void SetupBoneTransforms(Transform tr)
        {
            // Dictionary.Add throws on a repeated key, so every transform name under the root must
            // be unique, and the table can be filled only once per instance.
            boneTransforms.Add(tr.name, tr);

            // GetComponentsInChildren includes the root itself, which the check below skips
            // because the root was already added.
            var trans = tr.GetComponentsInChildren<Transform>();
            foreach (var t in trans)
            {
                if (t == tr)
                {
                    continue;
                }

                boneTransforms.Add(t.name, t);
            }
        }

        protected void InitializeSkinnedMeshParts(GameObject go)
        {
            var renderer = FindPartsSkinnedMeshRenderer(go);
            if (renderer != null)
            {
                // Each bone is replaced by the same-named transform from the base model's table; a
                // bone whose name is absent becomes null.
                renderer.bones = renderer.bones.Select(x => FindBoneTransform(x.name)).ToArray();
                // Bounds are kept updated offscreen and recomputed, since the mesh now follows
                // another skeleton.
                renderer.updateWhenOffscreen = true;
                renderer.sharedMesh.RecalculateBounds();
            }
        }
    } // Model
} // Galvezo.Scene.AnimationEffectCheck
