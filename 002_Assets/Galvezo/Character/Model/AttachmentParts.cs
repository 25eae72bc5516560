/*
 * Pairs a model part location with the object that SkinnedModel.SetAttachmentParts instantiates
 * under that location's transform. Both values are set once in the constructor.
 */
using System;

using UnityEngine;

namespace Galvezo.Character.Model {
    public class AttachmentParts {
        public AttachmentParts(SolteRex.Action.ModelPartsLocation location, GameObject obj) {
            this.Location = location;
            this.Object = obj;
        }

        /// <summary>
        /// 付随部位の位置
        /// </summary>
        public SolteRex.Action.ModelPartsLocation Location { get; private set; }

        /// <summary>
        /// 付随させるオブジェクト
        /// </summary>
        public GameObject Object { get; private set; }
    }
}
