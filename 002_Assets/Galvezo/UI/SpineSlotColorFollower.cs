/*
 * Copies the color of a named Spine slot onto every CanvasRenderer under this object, every frame
 * after animation updates. The slot is looked up again only when slotName changes or a new
 * skeleton is assigned. The subclass also passes the alpha to SkillCardIconLarge components.
 */
using System.Linq;
using UnityEngine;
using Spine.Unity;
using Galvezo.Icon;

namespace Galvezo.UI
{
    public class SpineSlotColorFollower : MonoBehaviour
    {
        [SpineSlot("", "skeletonGraphic", false, true)][SerializeField] public string slotName;
        [SerializeField] private SkeletonGraphic skeletonGraphic;

        public SkeletonGraphic SkeletonGraphic { 
            get{ return skeletonGraphic; }
            // Clearing the remembered name forces RefindTargetSlot to search the new skeleton.
            set { skeletonGraphic = value; prevFindSlotName = null;} 
        }

        protected Spine.Slot targetSlot;
        protected string prevFindSlotName;
        protected CanvasRenderer[] canvasRenderers;

        void Start()
        {
            Initialize();
            RefindTargetSlot();
            FollowColor();
        }

        void LateUpdate()
        {
            RefindTargetSlot();
            FollowColor();
        }

        void FollowColor()
        {
            if (targetSlot == null) return;

            Color color = new Color(targetSlot.R, targetSlot.G, targetSlot.B, targetSlot.A);
            UpdateColor(color);
        }

        void RefindTargetSlot()
        {
            // Skipping the search while the name is unchanged avoids a linear scan of the slots
            // every frame.
            if (prevFindSlotName == slotName) return;
            if (!skeletonGraphic) return;
            // No matching slot leaves targetSlot null, and FollowColor then does nothing.
            targetSlot = skeletonGraphic.Skeleton.Slots.FirstOrDefault(i => i.Data.name == slotName);
            prevFindSlotName = slotName;
        }

        protected virtual void Initialize()
        {
            // Inactive children are included, but the list is gathered once in Start, so renderers
            // added later are not colored.
            canvasRenderers = GetComponentsInChildren<CanvasRenderer>(true);
        }

        protected virtual void UpdateColor(Color newColor)
        {
            foreach (var canvasRenderer in canvasRenderers)
                canvasRenderer.SetColor(newColor);
        }
    }


    /// <summary>
    /// LargeIconのカラー更新用
    /// アニメーションが始まると色がずれるので対応
    /// </summary>
    public class SpineSlotColorFollowerUseSkillCardIconLarge : SpineSlotColorFollower
    {
        SkillCardIconLarge[] largeIcons;

        protected override void Initialize()
        {
            canvasRenderers = GetComponentsInChildren<CanvasRenderer>(true);
            largeIcons = GetComponentsInChildren<SkillCardIconLarge>(true);
        }

        protected override void UpdateColor(Color newColor)
        {
            foreach (var canvasRenderer in canvasRenderers)
                canvasRenderer.SetColor(newColor);

            // Only the alpha is passed on to the large icons; their RGB is left alone.
            foreach (var icons in largeIcons)
                icons.SetAlpha(newColor.a);
        }
    }
}
