/*
 * On Start, moves every GameObject holding a Renderer in this object or its active children to
 * Shadows.CastShadowLayer. It runs once, so renderers added or activated later keep their layer.
 */
using UnityEngine;
using Galvezo.Environment;

namespace Galvezo.MapEditor
{
    // 影を落とすネットワークオブジェトをShadeNetObjBasedCast用のレイヤーにするためのコンポーネント
    public class CastShadow : MonoBehaviour
    {
        void Start()
        {
            SetCastShadowLayerToRenderers();
        }

        void SetCastShadowLayerToRenderers()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach(var r in renderers)
            {
                r.gameObject.layer = Shadows.CastShadowLayer;
            }

        }
    }
}
