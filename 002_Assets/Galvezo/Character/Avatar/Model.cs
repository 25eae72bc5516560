/*
 * Skinned avatar model that also manages attachment instances. It maps Body to the model root and
 * each grip to a named hand bone. It extends renderer toggling and teardown to cover those
 * attachments.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvezo.Character.Model;
using SolteRex.Action;

namespace Galvezo.Character.Avatar
{
    public class Model : SkinnedModel
    {
        /// <summary>
        /// Body's empty entry is never looked up, because LocationTransform returns the model root
        /// for Body first.
        /// </summary>
        private static readonly Dictionary<ModelPartsLocation, string> partsLocationNames =
                new Dictionary<ModelPartsLocation, string> { { ModelPartsLocation.Body, string.Empty }, { ModelPartsLocation.GripRight, "R_Hand" }, { ModelPartsLocation.GripLeft, "L_Hand" } };

        public override void SetRendererEnabled(bool isEnabled)
        {
            base.SetRendererEnabled(isEnabled);

            foreach (var pair in attachmentInstances)
            {
                // Only a Renderer on the attachment's own root object is toggled; renderers on its
                // children are left unchanged.
                var renderer = pair.Value.GetComponent<Renderer>();
                if (renderer == null) continue;
                renderer.enabled = isEnabled;
            }
        }

        public void SetWeaponRendererEnabled(bool isEnabled)
        {
            SetAttachmentRendererEnabled(isEnabled, ModelPartsLocation.GripLeft);
            SetAttachmentRendererEnabled(isEnabled, ModelPartsLocation.GripRight);
        }

        public override void DestroyBaseModel()
        {
            base.DestroyBaseModel();
            // The dictionary is cleared after the base teardown, so later renderer toggles do not
            // walk entries of the removed model.
            attachmentInstances.Clear();
        }

        protected override Transform LocationTransform(ModelPartsLocation location)
        {
            if (location == ModelPartsLocation.Body)
            {
                return BaseModel.transform;
            }

            string boneName;
            if (partsLocationNames.TryGetValue(location, out boneName))
            {
                Transform boneTransform;
                if (boneTransforms.TryGetValue(boneName, out boneTransform))
                {
                    return boneTransform;
                }
            }

            // Returns null when a location has no bone name, or when that bone is missing from
            // boneTransforms.
            return null;
        }
    }
}
