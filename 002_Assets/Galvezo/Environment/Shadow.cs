/*
 * Gives one character a shadow in one of two ways, chosen at initialization from Shadows.Quality.
 * On Low it creates a separate blob object, and each Update call moves that blob under the model's
 * feet. Otherwise it moves the model's renderers onto Shadows.CastShadowLayer so the shadow camera
 * can capture them. The blob is sized from an optional ShadowBounds, and Destroy removes it.
 */
using UnityEngine;
using Galvezo.Character.Model;

namespace Galvezo.Environment
{
    /// <summary>
    /// キャラクター 1 体の影
    /// Low では足元の地面に丸影を置き、High/Middle では影用カメラが写すレイヤーにモデルを載せる
    /// </summary>
    public class Shadow : IShadowDrawer
    {
        /// <summary>
        /// 地面に埋もれないよう浮かせる高さ
        /// </summary>
        const float GroundOffset = 0.01f;

        IModel model;
        ShadowBounds bounds;
        GameObject blob;

        public void Initialize(IModel model)
        {
            Initialize(model, null);
        }

        public void Initialize(IModel model, ShadowBounds bounds)
        {
            this.bounds = bounds;

            if (Shadows.Quality == ShadowQuality.Low)
            {
                // The bounds type only chooses the object's name here; with no bounds the
                // footprint defaults to 1 by 1.
                blob = new GameObject(bounds != null && bounds.type == BlobShadowType.AOsphere ? "AOsphereShadow" : "BlobShadow");
                Vector3 size = bounds != null ? bounds.size : new Vector3(1.0f, 0.0f, 1.0f);
                blob.transform.localScale = new Vector3(size.x, 1.0f, size.z);
            }

            SetTargetModel(model);
        }

        /// <summary>
        /// 影を落とすモデルを変える (キャラクター交代など)
        /// </summary>
        public void SetTargetModel(IModel model)
        {
            this.model = model;

            // Once a blob exists the renderer layers are left untouched, so the layer switch only
            // happens in High/Middle quality.
            if (blob != null || model == null)
            {
                return;
            }

            Renderer[] renderers = model.GetRenderers();
            if (renderers == null)
            {
                return;
            }

            foreach (var r in renderers)
            {
                r.gameObject.layer = Shadows.CastShadowLayer;
            }
        }

        /// <summary>
        /// 丸影を足元の地面に合わせる
        /// </summary>
        public void Update(RaycastHit hitGround)
        {
            if (blob == null)
            {
                return;
            }

            // The blob is hidden while the model or its base object is missing or inactive in the
            // hierarchy.
            bool visible = model != null && model.BaseModel != null && model.BaseModel.activeInHierarchy;
            blob.SetActive(visible);
            if (!visible)
            {
                return;
            }

            Vector3 center = bounds != null ? bounds.center : Vector3.zero;
            Vector3 foot = model.BaseModel.transform.position + center;
            // Horizontal position follows the model plus bounds.center, and height follows the
            // ground hit; for example, a foot at (2, 5, 3) over ground at y 0 gives (2, 0.01, 3).
            blob.transform.position = new Vector3(foot.x, hitGround.point.y + GroundOffset, foot.z);
            // A zero normal, as in a default RaycastHit, keeps the previous tilt.
            if (hitGround.normal != Vector3.zero)
            {
                blob.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitGround.normal);
            }
        }

        public void Destroy()
        {
            if (blob != null)
            {
                Object.Destroy(blob);
                blob = null;
            }

            model = null;
        }
    }
}
