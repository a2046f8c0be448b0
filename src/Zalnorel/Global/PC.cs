using UnityEngine;

namespace Zalnorel.Global
{
    /// <summary>
    /// Global state of the montage
    /// </summary>
    public static class PC
    {
        /// <summary>
        /// Selection of the montage
        /// </summary>
        public static readonly ObjObjInteraction objObjInteraction = new ObjObjInteraction();
        /// <summary>
        /// Is an asset bundle being read
        /// </summary>
        public static bool isAssetBundleOpened;
        /// <summary>
        /// Shader of the library's full materials
        /// </summary>
        public static Shader ShaderFullMaterial => Shader.Find("Zalnorel/Zalnorel_Fullmaterial");
    }
}
