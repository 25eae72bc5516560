/*
 * Keeps UI elements placed over characters on a canvas. Generate and GenerateWaist instantiate a
 * prefab under a parent. If the character's origin has a RenderChecker, they tie the element's
 * visibility to it. They then record a wrapper holding the origin, the element and a pixel offset.
 * On every LateUpdate each recorded element is moved to its origin's screen position through the
 * main camera. Any wrapper whose origin or element has been destroyed has its element destroyed
 * and is removed from the list.
 */
using System.Collections.Generic;
using Galvezo.Character;
using Galvezo.Chat;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Scene
{
    [RequireComponent(typeof(Canvas))]
    public class WorldSpaceUI : MonoBehaviour
    {
        [SerializeField, Header("Chat")]
        OverheadMessage overheadMessage;
        [SerializeField]
        OverheadStamp overheadStamp;
        [SerializeField]
        Transform stampRoot;

        /// <summary>
        /// This holds the LateUpdate subscription so OnDestroy can dispose of it.
        /// </summary>
        System.IDisposable disposable;

        /// <summary>
        /// This holds the elements that are re-positioned every frame.
        /// </summary>
        List<OverheadComponentWrapper> list = new List<OverheadComponentWrapper>();

        protected virtual void Awake()
        {
            // Removals are gathered into this reused list and applied after the pass, because
            // removing inside list.ForEach would change the list while it is being iterated.
            List<OverheadComponentWrapper> remove = new List<OverheadComponentWrapper>();

            disposable = Observable
            .EveryLateUpdate()
            .Subscribe(_ =>
            {
                list.ForEach(x =>
                {
                    // Unity's equality check treats destroyed objects as null, so this catches
                    // characters or elements destroyed since the last frame.
                    if (x.parent == null || x.component == null)
                    {
                        remove.Add(x);
                    }
                    else
                    {
                        UpdateComponentPosition(x.parent, x.component, x.offset);
                    }
                });

                remove.ForEach(x =>
                {
                    if (x.component != null)
                        Object.Destroy(x.component.gameObject);

                    list.Remove(x);
                });
                remove.Clear();
            })
            .AddTo(gameObject);
        }

        protected virtual void OnDestroy()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        // UIをキャラクターに紐付ける、ここではあらゆるUIに対応（様々なUIが被らないように自動調整はしない）
        protected T Generate<T>(T prefab, Transform parent, IOverheadUIHolder character, Vector2 offset) where T : MonoBehaviour, IOverheadComponent
        {
            var component = Object.Instantiate(prefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent.
            component.transform.SetParent(parent, false);

            var target = character.OverheadUIOrigin.GetComponent<RenderChecker>();
            if (target != null)
            {
                // Adding the subscription to both objects disposes of it when either the element
                // or the character origin is destroyed.
                target.WillRenderObject
                    .Subscribe(f => component.SetEnabledForRendering(f))
                    .AddTo(component.gameObject)
                    .AddTo(character.OverheadUIOrigin);
            }

            var wrapper = new OverheadComponentWrapper(character.OverheadUIOrigin, component.transform, offset);
            // The element is placed at once, so it is not drawn at the prefab's position until the
            // next LateUpdate.
            UpdateComponentPosition(wrapper.parent, wrapper.component, wrapper.offset);
            list.Add(wrapper);

            return component;
        }

        protected Image GenerateWaist(Image prefab, Transform parent, IWaistUIHolder character, Vector2 offset)
        {
            var component = Object.Instantiate(prefab);
            component.transform.SetParent(parent, false);

            var target = character.WaistUIOrigin.GetComponent<RenderChecker>();
            if (target != null)
            {
                target.WillRenderObject
                    .Subscribe(f => component.gameObject.SetActive(f))
                    .AddTo(component.gameObject)
                    .AddTo(character.WaistUIOrigin);
            }

            var wrapper = new OverheadComponentWrapper(character.WaistUIOrigin, component.transform, offset);
            UpdateComponentPosition(wrapper.parent, wrapper.component, wrapper.offset);
            list.Add(wrapper);

            return component;
        }

        void UpdateComponentPosition(Transform playerTransform, Transform componentTransform, Vector2 offset)
        {
            // This projects the origin to screen pixels and adds the offset. For example, an
            // origin at (400, 300) with offsetY 30 gives (400, 330).
            componentTransform.position = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, playerTransform.position) + offset;
        }

        public void GenerateOverheadMessage(string message, IOverheadUIHolder speaker, float remainTime = 2f, float offsetY = 0f)
        {
            // Messages and stamps are both placed under stampRoot. offsetY shifts them up in
            // screen pixels.
            var obj = Generate(overheadMessage, stampRoot, speaker, Vector2.up * offsetY);
            obj.Set(message, remainTime);
        }

        public void GenerateOverheadStamp(IconType type, IconID iconId, IOverheadUIHolder speaker, float remainTime = 2f, float offsetY = 0f)
        {
            var obj = Generate(overheadStamp, stampRoot, speaker, Vector2.up * offsetY);
            obj.Set(type, iconId, remainTime);
        }

        /// <summary>
        /// Pairs an element with the transform it follows and its pixel offset.
        /// </summary>
        class OverheadComponentWrapper
        {
            public Transform parent;
            public Transform component;
            public Vector2 offset;

            public OverheadComponentWrapper(Transform parent, Transform component, Vector2 offset)
            {
                this.parent = parent;
                this.component = component;
                this.offset = offset;
            }

            public void Destroy()
            {
                if (component != null)
                    Object.Destroy(component.gameObject);
            }
        }
    }
}
