using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour {
        /// Provides a shader property that is set in the inspector
        /// and a material instantiated from the shader
        public Shader shader;
        /// <summary>
        /// Created lazily from shader on first access to material.
        /// </summary>
        private Material m_Material;

        // Called when the component is loaded or reset
        protected virtual void Start() {
            // Disable if we don't support image effects
            if (!SystemInfo.supportsImageEffects) {
                // Returns early because the shader check is pointless without image effect
                // support.
                enabled = false;
                return;
            }

            // Disable the image effect if the shader can't
            // run on the users graphics card
            if (!shader || !shader.isSupported) {
                enabled = false;
            }
        }

        protected Material material {
            get {
                if (m_Material == null) {
                    m_Material = new Material(shader);
                    // HideAndDontSave keeps the material out of the scene and stops Unity
                    // unloading it, so OnDisable must destroy it.
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable() {
            if (m_Material) {
                // After destruction m_Material compares equal to null, so the next access creates
                // a new material.
                DestroyImmediate(m_Material);
            }
        }
    }
}
