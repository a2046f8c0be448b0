using OneShot.Managers;
using UnityEngine;

namespace Zalnorel.Global
{
    /// <summary>
    /// Data of an object placed in the montage
    /// </summary>
    public class ObjData : MonoBehaviour
    {
        /// <summary>
        /// Object of the library the object is placed from
        /// </summary>
        public OSLibObject ObjectModel;

        /// <summary>
        /// Rebind the material's shader by its name
        /// </summary>
        /// <param name="material">Material to fix</param>
        /// <param name="fallback">Shader where none of that name is found</param>
        public static void FixShader(Material material, Shader fallback)
        {
            if (material == null)
            {
                return;
            }
            material.shader = Shader.Find(material.shader.name) ?? fallback;
        }

        /// <summary>
        /// Fix the shaders of the object's materials
        /// </summary>
        public static void FixObject(GameObject obj)
        {
            foreach (var meshRenderer in obj.transform.GetComponentsInChildren<MeshRenderer>())
            {
                foreach (var material in meshRenderer.materials)
                {
                    FixShader(material, null);
                }
            }
        }
    }
}
