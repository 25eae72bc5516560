/*
 * An Image that shows sprites arriving through observables, hiding itself until a sprite arrives
 * and optionally resizing to the sprite's native size. Set loads an icon by type and id through
 * IconLoader and adjusts the RectTransform pivot before the sprite is applied. The extension
 * methods load shared frames, backgrounds and attribute icons and pass them to the same
 * SetSpriteObservable. Each new request disposes the previous subscription, so only the latest
 * sprite source can change the image.
 */
using UnityEngine;
using UniRx;
using System;
using Galvezo.Asset;
using SolteRex;

namespace Galvezo.UI
{
    public class IconImage : UnityEngine.UI.Image
    {
        private Vector2? originPivot;
        private IDisposable subscription;
        /// <summary>
        /// Records the pivot the first time it is read, so it can be restored after a
        /// sprite-derived pivot has been applied.
        /// </summary>
        private Vector2 OriginPivot
        {
            get
            {
                if(originPivot.HasValue)
                    return originPivot.Value;

                originPivot = rectTransform.pivot;
                return originPivot.Value;
            }
        }

        public void SetSpriteObservable(IObservable<Sprite> observable, bool resize = true)
        {
            // nativeSize確定の前に描画されないように
            enabled = false;

            subscription?.Dispose();
            subscription = observable.Subscribe((Sprite sprite) => 
                {
                    // this == null is true once the Unity object has been destroyed; a null sprite
                    // leaves the image hidden.
                    if(this == null || sprite == null)
                        return;

                    enabled = true;
                    this.sprite = sprite;
                    if(resize)
                        SetNativeSize();
                }).AddTo(gameObject);
        }

        public void Set(IconType iconType, IconID iconId, bool resize = true, bool pivot = false)
        {
            // With no id the call does nothing, so the previous sprite and subscription stay in
            // place.
            if(iconId == null || string.IsNullOrEmpty(iconId.Value))
                return;
            
            var observable = IconLoader.GetSpriteAsync(iconType, iconId).Select((Sprite sprite) => 
            {
                if(this != null)
                {
                    if(pivot && iconType == IconType.MIRRORB)
                    {
                        // The original pivot is stored only once, so repeated calls never record a
                        // sprite-derived pivot as the original.
                        if(!originPivot.HasValue)
                            originPivot = rectTransform.pivot;
                        // Converts the sprite's pivot from pixels to a normalized pivot: a 200×100
                        // sprite with pivot (50, 25) gives (0.25, 0.25).
                        rectTransform.pivot = 
                            new Vector2 ( sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height );
                    }
                    else
                    {
                        // Any other icon type, or pivot set to false, restores the recorded
                        // original pivot.
                        rectTransform.pivot = OriginPivot;
                    }
                }
                return sprite;
            });
            SetSpriteObservable(observable, resize);
        }
    }

    /// <summary>
    /// Each helper fetches one shared sprite from IconLoader.CommonIcon and defaults resize to
    /// false, unlike Set, which defaults it to true.
    /// </summary>
    public static class IconImageExtension
    {
        public static void SetCommonItemFrame(this IconImage iconImage, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetCommonItemFrameAsync();
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetCommonItemBackground(this IconImage iconImage, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetCommonItemBackgroundAsync();
            iconImage.SetSpriteObservable(observable, resize);
        }
        
        public static void SetCharacterFrame(this IconImage iconImage, CharacterRarity rarity, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetCharacterFrameAsync(rarity);
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetCharacterPieceFrame(this IconImage iconImage, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetCharacterPieceFrameAsync();
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetCharacterBackground(this IconImage iconImage, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetCharacterBackgroundAsync();
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetSkillCardFrame(this IconImage iconImage, SkillCardRarity rarity, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetSkillCardFrameAsync(rarity);
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetJankenIcon(this IconImage iconImage, JankenAttribute attribute, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetJankenIconAsync(attribute);
            iconImage.SetSpriteObservable(observable, resize);
        }

        public static void SetNenIcon(this IconImage iconImage, NenAttribute attribute, bool resize = false)
        {
            var observable = IconLoader.CommonIcon.GetNenIconAsync(attribute);
            iconImage.SetSpriteObservable(observable, resize);
        }
    }
}
