// Stand-in for UnityStandardAssets.ImageEffects.ImageEffectBase: an image effect with a lazily made material from its shader.
namespace UnityStandardAssets.ImageEffects
{
    using UnityEngine;

    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        Material m_Material;

        protected virtual void Start()
        {
            if (!shader || !shader.isSupported) enabled = false;
        }

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material) DestroyImmediate(m_Material);
        }
    }
}
