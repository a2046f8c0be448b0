/*
 * Serves as the montage scene's singleton: it holds the montage canvases and helpers, shows or
 * hides the avatar, plays short-lived particle effects, and moves the main node's children and the
 * light effects under the camera pivot and back. Every look-loading coroutine follows one pattern:
 * wait until the static PC.isAssetBundleOpened flag is clear, set it, load one texture or material
 * from the library's asset bundle, clear the flag, await MemoryController.ClearMemory, then pass
 * the asset to a hierarchy method that writes it into the MeshRenderers under the target. Because
 * the flag serializes bundle access across all of these coroutines, any new loader must clear it
 * on every exit path or the others wait forever. UnlinkMainNodeChildren and LinkMainNodeChildren
 * work as a pair guarded by _unlinkedChildren, so repeated calls in the same direction do nothing.
 */
using System.Collections;
using OneShot.UI;
using OneShot.UI.Montage;
using Zalnorel.Global;
using UnityEngine;
using Avatar = OneShot.UI.Montage.Avatar;

namespace OneShot.Managers
{
    /// <summary>
    /// Singleton de l'ensemble du montage peuplant notamment le client avec les objets
    /// </summary>
    public class MontageManager : MonoBehaviour
    {
        #region Instance
        /// <summary>
        /// Assigned in Awake only while still null, so if a second MontageManager awakes the first
        /// one stays the Instance.
        /// </summary>
        public static MontageManager Instance;
        #endregion
        
        #region Inspector
        [SerializeField]
        private CanvasMontage canvasMontage;
        [SerializeField]
        private CanvasTypeEmail canvasTypeEmail;
        [SerializeField]
        private ExportDPManager exportDPManager;
        [Space]
        public GridControl gridControl;
        public ObjInstanciation objInstanciation;
        public BgImgManager bgImgManager;
        [Header("Particles")]
        [SerializeField]
        private GameObject destroyParticlesPrefab;
        [SerializeField]
        private GameObject spawnParticlesPrefab;
        #endregion
        #region Constants
        /// <summary>
        /// Holds exactly the transforms that UnlinkMainNodeChildren moved under the camera pivot,
        /// so LinkMainNodeChildren can return those and no others; emptied again on relink.
        /// </summary>
        private readonly ArrayList _childrenNodes = new ArrayList();
        #endregion
        #region Variable
        /// <summary>
        /// Avatar control reference
        /// </summary>
        private Avatar _avatarControl;
        
        /// <summary>
        /// Is there's unlinked children
        /// </summary>
        private bool _unlinkedChildren;

        /// <summary>
        /// Game object reference of the main node that attach to world.
        /// </summary>
        private GameObject _objMainNode;
        /// <summary>
        /// Game object reference of the camera pivot
        /// </summary>
        private GameObject _objCamPivot;
        /// <summary>
        /// Game object reference of the light effect of the world environement
        /// </summary>
        private GameObject _objLightEffects;
        /// <summary>
        /// Parent node of the light effect node 
        /// </summary>
        private Transform _lightEffectsParentNode;
        #endregion

        #region Encapsulation
        public CanvasMontage CanvasMontage => canvasMontage;
        public CanvasTypeEmail CanvasTypeEmail => canvasTypeEmail;
        public ExportDPManager ExportDPManager => exportDPManager;
        
        /// <summary>
        /// Property for avatar visibility
        /// </summary>
        public bool DisplayAvatar
        {
            get
            {
                // Checking if already getting component
                if (_avatarControl == null)
                {
                    // Looked up lazily by the exact name "_avatar"; if no such object exists, Find
                    // returns null and GetComponent throws a NullReferenceException.
                    _avatarControl = GameObject.Find("_avatar").GetComponent<Avatar>();
                }

                return _avatarControl.DisplayAvatar;
            }
            set
            {
                if (_avatarControl == null)
                {
                    _avatarControl = GameObject.Find("_avatar").GetComponent<Avatar>();
                }
                _avatarControl.DisplayAvatar = value;
                // The static lock is the inverse of visibility, so hiding the avatar also locks it
                // and showing it unlocks it.
                Avatar.Locked = !value;
                // A hidden avatar must not stay selected, so the selection is cleared only when
                // the selected object is the one named "_avatar".
                if (!value && PC.objObjInteraction.SelectedObject != null && PC.objObjInteraction.SelectedObject.name.Equals("_avatar"))
                {
                    PC.objObjInteraction.SetSelected(null, false);
                }
            }
        }
        #endregion
        
        #region Unity Callback
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // The first instance to awake wins; the scene lookups below still run on every
            // instance.
            if (Instance == null)
            {
                Instance = this;
            }
            // All three objects are found by exact name; a renamed object leaves its field null,
            // which is logged below and makes the reparenting methods skip that object.
            _objMainNode = GameObject.Find("MainNode");
            _objCamPivot = GameObject.Find("camPivot");
            _objLightEffects = GameObject.Find("lightEffects");
            if (_objLightEffects != null)
            {
                // The original parent of the light effects is remembered so LinkMainNodeChildren
                // can put them back there after they were moved under the camera pivot.
                _lightEffectsParentNode = _objLightEffects.transform.parent;
            }

            if (_objMainNode == null)
            {
                Debug.LogError(@"_objMainNode name changed");
            }
            if (_objCamPivot == null)
            {
                Debug.LogError(@"CamPivot name changed");
            }
            if (_objLightEffects == null)
            {
                Debug.LogError(@"_objLightEffects name changed");
            }
        }

        private void Start()
        {
            // Resets the static frame-rate warning state of ObjInstanciation each time a manager
            // starts.
            ObjInstanciation.FrameRateWarning = false;
            ObjInstanciation.CounterFrameRate = 0;
        }

        #endregion

        #region Particles

        /// <summary>
        /// Play destroy particles on Object
        /// </summary>
        public void PlayDestroyParticles()
        {
            // Nothing plays without a prefab. A single selected object takes priority; otherwise
            // effects are spawned over the multi-selection. Each effect sits 4 units above the
            // object and is destroyed after 3 seconds.
            if (destroyParticlesPrefab == null)
            {
                return;
            }
            if (PC.objObjInteraction.SelectedObject != null)
            {
                Destroy(Instantiate(destroyParticlesPrefab, PC.objObjInteraction.SelectedObject.transform.position +
                    new Vector3(0, 4, 0), Quaternion.identity), 3);
            }
            else if (PC.objObjInteraction.ObjsSelection != null && PC.objObjInteraction.ObjsSelection.Count > 0)
            {
                // Caps the number of effects at five: 12 selected objects give 5 effects, 3 give
                // 3.
                var loop = Mathf.Clamp(PC.objObjInteraction.ObjsSelection.Count, 0, 5);
                for (var i = 0; i < loop; i++)
                {
                    Destroy(Instantiate(destroyParticlesPrefab, PC.objObjInteraction.ObjsSelection[i].transform.position +
                        new Vector3(0, 4, 0), Quaternion.identity), 3);
                }
            }
        }

        /// <summary>
        /// Play spawn particle on object
        /// </summary>
        /// <param name="trans"></param>
        public void PlaySpawnParticles(Transform trans)
        {
            // Deferred through a coroutine so the effect is spawned one frame later.
            StartCoroutine(WaitFrameToPlayParticles(trans));
        }

        /// <summary>
        /// Wait a frame to play spawn particles
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        private IEnumerator WaitFrameToPlayParticles(Transform trans)
        {
            // Waiting one frame means the transform's position is read a frame later; the effect
            // appears 2 units above that position and is destroyed after 3 seconds.
            yield return null;
            Destroy(Instantiate(spawnParticlesPrefab, trans.position + new Vector3(0, 2, 0), Quaternion.identity), 3);
        }
        #endregion

        #region Avatar / Grid
        /// <summary>
        /// Getter method for avatar control
        /// </summary>
        /// <returns>Avatar</returns>
        public Avatar GetAvatar()
        {
            // Checking if already getting component
            if (_avatarControl == null)
            {
                // Same lazy lookup by name as in DisplayAvatar, sharing the cached _avatarControl.
                _avatarControl = GameObject.Find("_avatar").GetComponent<Avatar>();
            }
            return _avatarControl;
        }
        /// <summary>
        /// Hide current avatar and grid
        /// </summary>
        public void HideAvatarAndGrid()
        {
            // Goes through the DisplayAvatar setter so the avatar is also locked and deselected,
            // not just hidden.
            DisplayAvatar = false;
            gridControl.ChangeGridVisibility(false);
            Debug.Log($@"Hiding avatar and grid");
        }
        #endregion

        #region ReparentingMainNode
        /// <summary>
        /// Unlink montage elements from mainNode to our _objCamPivot
        /// </summary>
        public void UnlinkMainNodeChildren()
        {
            // The flag is set before the null checks, so even when the scene objects are missing,
            // a second call does nothing and a later Link call is allowed to run.
            if (!_unlinkedChildren)
            {
                _unlinkedChildren = true;
                if (_objMainNode != null && _childrenNodes != null && _objCamPivot != null)
                {
                    // Children are collected first and moved in a second loop, because reparenting
                    // while enumerating the main node's transform would change the collection
                    // being enumerated.
                    foreach (Transform child in _objMainNode.transform)
                    {
                        _childrenNodes.Add(child);
                    }

                    foreach (Transform child in _childrenNodes)
                    {
                        child.parent = _objCamPivot.transform;
                    }
                }
                // The light effects move only if their original parent was recorded in Awake, so
                // they can always be returned to it.
                if (_lightEffectsParentNode != null && _objLightEffects != null && _objCamPivot != null)
                {
                    _objLightEffects.transform.parent = _objCamPivot.transform;
                }
            }
        }
        /// <summary>
        /// Relink montage elements to _objMainNode
        /// </summary>
        public void LinkMainNodeChildren()
        {
            // Only acts after an unlink; calling it twice or before any unlink does nothing.
            if (_unlinkedChildren)
            {
                _unlinkedChildren = false;
                if (_objMainNode != null && _childrenNodes != null)
                {
                    foreach (Transform child in _childrenNodes)
                    {
                        child.parent = _objMainNode.transform;
                    }
                    // Emptied so the next unlink starts from the main node's children at that time
                    // instead of adding duplicates.
                    _childrenNodes.Clear();
                }
                if (_lightEffectsParentNode != null && _objLightEffects != null)
                {
                    _objLightEffects.transform.parent = _lightEffectsParentNode;
                }
            }
        }
        #endregion
        #region Looks & materials
        /// <summary>
        /// Start the texture appliation from IEnumerator
        /// </summary>
        /// <param name="target"></param>
        /// <param name="subIndex"></param>
        /// <param name="textureData"></param>
        /// <param name="library"></param>
        public void StartCORApplyTexture(Transform target, int subIndex, OSLibTexture textureData, OSLib library)
        {
            Debug.Log(@"StartCORApplyTexture");
            StartCoroutine(ApplyTexture(target, subIndex, textureData, library));
        }
        
        /// <summary>
        /// Change texture on the object in game.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="subIndex"></param>
        /// <param name="textureData"></param>
        /// <param name="library"></param>
        public IEnumerator ApplyTexture(Transform target, int subIndex, OSLibTexture textureData, OSLib library)
        {
            // Polls once per end of frame until no other loader holds the flag; there is no
            // timeout, so a loader that never clears it blocks this one forever.
            while (PC.isAssetBundleOpened)
            {
                yield return new WaitForEndOfFrame();
            }
            // Claims the shared flag before the download so other loaders wait.
            PC.isAssetBundleOpened = true;
            Texture2D texture;
            // The library's version is passed with the path, so a cached bundle is used only when
            // the version matches.
            using (var www = WWW.LoadFromCacheOrDownload(library.AssetBundlePath, library.Version))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                // On a failed load the flag is released before leaving, so waiting loaders can
                // continue; the target keeps its current look.
                if (bundle == null)
                {
                    PC.isAssetBundleOpened = false;
                    yield break;
                }

                // Change texture
                texture = bundle.LoadAsset<Texture2D>(textureData.GetFilePath());
                // Unloading with false frees the bundle but keeps the already loaded texture
                // usable.
                www.assetBundle.Unload(false);
                www.Dispose();
                yield return new WaitForEndOfFrame();
            }
            // The flag is released before the memory clear and the apply step, so another loader
            // may open a bundle while this one is still applying.
            PC.isAssetBundleOpened = false;
            yield return MemoryController.ClearMemory(false, false);
            // This scale is only a starting value; ApplyTextureOnHierarchy replaces it from the
            // material's own texture scale when it has one.
            float scale = textureData.GetScale();
            ApplyTextureOnHierarchy(target, subIndex, texture, scale);
        }
        /// <summary>
        /// Start apply secondary texture from IEnumerator
        /// </summary>
        /// <param name="target"></param>
        /// <param name="subIndex"></param>
        /// <param name="textureData"></param>
        /// <param name="library"></param>
        public void StartCORApplyTexture2(Transform target, int subIndex, OSLibTexture textureData, OSLib library)
        {
            // Same flow as StartCORApplyTexture, but loads the texture at the second file path.
            Debug.Log(@"StartCORApplyTexture2");
            StartCoroutine(ApplyTexture2(target, subIndex, textureData, library));
        }

        /// <summary>   
        /// Change texture on the object in game.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="subIndex"></param>
        /// <param name="textureData"></param>
        /// <param name="library"></param>
        public IEnumerator ApplyTexture2(Transform target, int subIndex, OSLibTexture textureData, OSLib library)
        {
            // Identical locking and loading to ApplyTexture; only the asset path and the scale
            // differ.
            while (PC.isAssetBundleOpened)
            {
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = true;
            Texture2D texture;
            using (var www = WWW.LoadFromCacheOrDownload(library.AssetBundlePath, library.Version))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle == null)
                {
                    PC.isAssetBundleOpened = false;
                    yield break;
                }

                // Change texture
                texture = bundle.LoadAsset<Texture2D>(textureData.GetFilePath2());
                www.assetBundle.Unload(false);
                www.Dispose();
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = false;
            yield return MemoryController.ClearMemory(false, false);
            // Fixed at 1 instead of the texture data's scale; the hierarchy method may still
            // replace it.
            float scale = 1f;
            ApplyTextureOnHierarchy(target, subIndex, texture, scale);
        }

        /// <summary>
        /// Function to apply texture on hierarchy of an object
        /// </summary>
        /// <param name="transform">Target</param>
        /// <param name="subIndex">materiel number(for multiple materials)</param>
        /// <param name="texture">reference to the texture to apply</param>
        /// <param name="scale">scale of texture apply</param>
        public void ApplyTextureOnHierarchy(Transform transform, int subIndex, Texture2D texture, float scale)
        {
            // Expects the target to have a parent; the library is read from an ObjData on that
            // parent, and the method does nothing unless the library name equals one specific
            // value.
            ObjData objDataOfObj = transform.parent.GetComponent<ObjData>();
            OSLibObject objModel = objDataOfObj != null ? objDataOfObj.ObjectModel : null;
            OSLib library = objModel?.GetLibrary();
            string libraryName = library != null ? library.Name : "";
            if (!libraryName.Equals("WelbenorPoolDesigner"))
            {
                return;
            }

            // Renderers on the target and all its active descendants are processed in hierarchy
            // order.
            var meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                if (meshRenderer.material != null)
                {
                    // Only renderers still using the legacy diffuse shader are switched to
                    // PC.ShaderFullMaterial; the first renderer with any other shader logs an
                    // error and stops the whole method, leaving earlier renderers already changed
                    // and later ones untouched.
                    if (meshRenderer.material.shader.name.Equals("Legacy Shaders/Diffuse"))
                    {
                        meshRenderer.material.shader = PC.ShaderFullMaterial;
                    }
                    else
                    {
                        Debug.LogError("ApplyTextureOnHierarchy has been cutted off to force clients modification");
                        return;
                    }

                    // The passed scale is overwritten in order: by the x of the _Diffuse scale,
                    // then by the x of the _MainTex scale, then by 0.5 for targets named "plage"
                    // or "margelle". Example: passed 2 with a _MainTex scale of (3,3) gives 3; the
                    // same on a "margelle" gives 0.5.
                    if (meshRenderer.material.HasProperty("_Diffuse"))
                    {
                        scale = meshRenderer.material.GetTextureScale("_Diffuse").x;
                    }
                    if (meshRenderer.material.HasProperty("_MainTex"))
                    {
                        scale = meshRenderer.material.GetTextureScale("_MainTex").x;
                    }

                    // Compares the name of the target transform, not of the renderer's own object,
                    // so every renderer under such a target gets 0.5.
                    if (transform.name.Equals("plage") || transform.name.Equals("margelle"))
                    {
                        scale = .5f;
                    }

                    if (meshRenderer.material.HasProperty("_Diffuse"))
                    {
                        meshRenderer.material.SetTexture("_Diffuse", texture);
                        meshRenderer.material.SetTextureScale("_Diffuse", new Vector2(scale, scale));
                        // Each texture set through _Diffuse also fixes the hue intensity at 0.8.
                        meshRenderer.material.SetFloat("_Hueintensity", .8f);
                    }
                    // A material with both properties receives the texture and scale in both
                    // slots.
                    if (meshRenderer.material.HasProperty("_MainTex"))
                    {
                        meshRenderer.material.SetTexture("_MainTex", texture);
                        meshRenderer.material.SetTextureScale("_MainTex", new Vector2(scale, scale));
                    }
                }
            }
        }
        #endregion
        #region Looks Materials
        /// <summary>
        /// Start apply material from IEnumerator.
        /// </summary>
        /// <param name="target">Target Transform</param>
        /// <param name="subIndex">SubIndex of material</param>
        /// <param name="materialData">MaterialData</param>
        /// <param name="library">Current Library</param>
        public void StartCORApplyMaterial(Transform target, int subIndex, OSLibMaterial materialData, OSLib library)
        {
            // Starts the material loader for data-driven materials; the loaded material is applied
            // with the data's scale.
            StartCoroutine(ApplyMaterial(target, subIndex, materialData, library));
        }

        /// <summary>
        /// Change material on the object in game.
        /// </summary>
        /// <param name="target">Target Transform</param>
        /// <param name="subIndex">SubIndex of material</param>
        /// <param name="materialData">MaterialData</param>
        /// <param name="library">Current Library</param>
        public IEnumerator ApplyMaterial(Transform target, int subIndex, OSLibMaterial materialData, OSLib library)
        {
            // Same flag-based wait and bundle loading as the texture loaders.
            while (PC.isAssetBundleOpened)
            {
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = true;
            Material material;
            using (var www = WWW.LoadFromCacheOrDownload(library.AssetBundlePath, library.Version))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle == null)
                {
                    PC.isAssetBundleOpened = false;
                    yield break;
                }

                // Change material
                material = bundle.LoadAsset<Material>(materialData.GetFilePath());
                www.assetBundle.Unload(false);
                www.Dispose();
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = false;
            yield return MemoryController.ClearMemory(false, false);
            // The scale is passed on, but ApplyMaterialOnHierarchy does not read it.
            float scale = materialData.GetScale();
            ApplyMaterialOnHierarchy(target, subIndex, material, scale);
        }

        /// <summary>
        /// Overload that loads a material by its asset name instead of from material data.
        /// </summary>
        public void StartCORApplyMaterial(Transform target, int subIndex, string materialName, OSLib library)
        {
            StartCoroutine(ApplyMaterial(target, subIndex, materialName, library));
        }

        /// <summary>
        /// Same flow as the data-driven ApplyMaterial, with the material name used directly as the
        /// bundle asset path and a scale of 1.
        /// </summary>
        public IEnumerator ApplyMaterial(Transform target, int subIndex, string materialName, OSLib library)
        {
            while (PC.isAssetBundleOpened)
            {
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = true;
            Material material;
            using (var www = WWW.LoadFromCacheOrDownload(library.AssetBundlePath, library.Version))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle == null)
                {
                    PC.isAssetBundleOpened = false;
                    yield break;
                }

                // Change material
                material = bundle.LoadAsset<Material>(materialName);
                www.assetBundle.Unload(false);
                www.Dispose();
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = false;
            yield return MemoryController.ClearMemory(false, false);
            float scale = 1f;
            ApplyMaterialOnHierarchy(target, subIndex, material, scale);
        }

        /// <summary>
        /// Start apply second material from IEnumerator.
        /// </summary>
        /// <param name="target">Target Transform</param>
        /// <param name="subIndex">SubIndex of material</param>
        /// <param name="materialData">MaterialData</param>
        /// <param name="library">Current Library</param>
        public void StartCORApplyMaterial2(Transform target, int subIndex, OSLibMaterial materialData, OSLib library)
        {
            // Starts the loader for the material at the data's second file path.
            StartCoroutine(ApplyMaterial2(target, subIndex, materialData, library));
        }

        /// <summary>
        /// Change second material on the object in game.
        /// </summary>
        /// <param name="target">Target Transform</param>
        /// <param name="subIndex">SubIndex of material</param>
        /// <param name="materialData">MaterialData</param>
        /// <param name="library">Current Library</param>
        public IEnumerator ApplyMaterial2(Transform target, int subIndex, OSLibMaterial materialData, OSLib library)
        {
            // Same flow as ApplyMaterial; only the asset path differs.
            while (PC.isAssetBundleOpened)
            {
                yield return new WaitForEndOfFrame(); 
            }
            PC.isAssetBundleOpened = true;
            Material material;
            using (var www = WWW.LoadFromCacheOrDownload(library.AssetBundlePath, library.Version))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle == null)
                {
                    PC.isAssetBundleOpened = false;
                    yield break;
                }

                // Change material
                material = bundle.LoadAsset<Material>(materialData.GetFilePath2());
                www.assetBundle.Unload(false);
                www.Dispose();
                yield return new WaitForEndOfFrame();
            }
            PC.isAssetBundleOpened = false;
            yield return MemoryController.ClearMemory(false, false);
            float scale = materialData.GetScale();
            ApplyMaterialOnHierarchy(target, subIndex, material, scale);
        }
        /// <summary>
        /// Function to apply texture on game object and set it's child
        /// </summary>
        /// <param name="tr">Target Transform</param>
        /// <param name="subIndex">Sub material index</param>
        /// <param name="material">Material reference</param>
        /// <param name="scale">Texture scaling</param>
        public void ApplyMaterialOnHierarchy(Transform tr, int subIndex, Material material, float scale)
        {
            // The material's shader is fixed before it is assigned to any renderer.
            ObjData.FixShader(material, null);
            var transform = tr;
            // Walks up from the target itself to the nearest transform carrying ObjData; with none
            // up to the root, nothing is applied.
            while (transform != null && transform.GetComponent<ObjData>() == null)//on verifie que le transform est bien un objet en scéne
            {
                transform = transform.parent;
            }

            if (transform == null)
            {
                return;
            }

            OSLibObject objModel = transform.GetComponent<ObjData>()?.ObjectModel;
            OSLib library = objModel?.GetLibrary();
            // Without a library on that object's model nothing is applied, even though the
            // material is already loaded.
            if (library == null)
            {
                return;
            }
            
            //S'il y a déjà une texture de surface appliqué, alors il faut changer la valeur de rotation randomisé pour choisir une autre rotation aléatoire
            var meshRenderers = tr.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                // Renderers whose current shader name contains "Transparent" keep their material.
                if (meshRenderer.material != null && meshRenderer.material.shader.name.Contains("Transparent"))
                {
                    continue;
                }
                // -1 means no rotation was saved. On a target named "surface" from one specific
                // surface library, the current _UVRotation is read before the material is swapped
                // and written back after, so the surface keeps its previous rotation.
                float uvRotation = -1;
                string libraryName = library.Name;
                if (tr.name == "surface" && libraryName.Equals("OS3D_DESIGNER_SURFACE") && meshRenderer.material.HasProperty("_UVRotation"))
                {
                    uvRotation = meshRenderer.material.GetFloat("_UVRotation");
                }

                // A valid subIndex replaces only that slot, e.g. three materials and subIndex 1
                // change slot 1 only; -1 or an index of at least the slot count assigns through
                // the single material property instead.
                if (subIndex > -1 && meshRenderer.materials.Length > subIndex)//s'il y a plus d'un matériaux sur l'objet
                {
                    // The materials array is copied, changed and assigned back because writing
                    // into the returned array would not reach the renderer.
                    Material[] matTmp = meshRenderer.materials;
                    matTmp[subIndex] = material;
                    meshRenderer.materials = matTmp;
                }
                else
                {
                    meshRenderer.material = material;
                }

                // FixObject runs on the target's parent when the new material uses the
                // "Custom/Multiply" shader or the target is named "muret"; it runs once per
                // processed renderer.
                if (tr.parent != null && material != null && material.shader != null && material.shader.name.Equals("Custom/Multiply"))
                {
                    ObjData.FixObject(tr.parent.gameObject);
                }
                else if (tr.parent != null && material != null && material.shader != null && tr.name == "muret")
                {
                    ObjData.FixObject(tr.parent.gameObject);
                }

                // Restores the rotation only when one was read above, so a fresh surface keeps the
                // new material's own value.
                if (tr.name == "surface" && libraryName.Equals("OS3D_DESIGNER_SURFACE") && meshRenderer.material.HasProperty("_UVRotation") && !uvRotation.Equals(-1))
                {
                    meshRenderer.material.SetFloat("_UVRotation", uvRotation);
                }
            }
        }
        #endregion
        #region Look Light maps
        /// <summary>
        /// Apply lightmap on hierarchy
        /// </summary>
        /// <param name="transform">Target object</param>
        /// <param name="texture">lightap texture</param>
        public void ApplyLightmapOnHierarchy(Transform transform, Texture2D texture)
        {
            // Only materials whose shader name contains "Zalnorel_Fullmaterial" receive the
            // lightmap; others are left unchanged.
            var meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                if (meshRenderer.material != null && meshRenderer.material.shader != null && meshRenderer.material.shader.name.Contains("Zalnorel_Fullmaterial"))
                {
                    // Setting the disable flag to 0 turns the lightmap on, and its intensity is
                    // fixed at 0.5.
                    meshRenderer.material.SetFloat("_Disablelightmap", 0);
                    meshRenderer.material.SetTexture("_Lightmap", texture);
                    meshRenderer.material.SetFloat("_Lightmapintensity", 0.5f);
                }
            }
        }
        #endregion

        #region Color
        /// <summary>
        /// Apply color on hierarchy
        /// </summary>
        /// <param name="transform">Target object</param>
        /// <param name="color">Selected color</param>
        public void ApplyColorOnHierarchy(Transform transform, Color color)
        {
            // Applies a plain color to every non-transparent renderer under the target.
            var meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                if (meshRenderer.material != null)
                {
                    // Transparent materials keep their color and texture.
                    if (meshRenderer.material.shader.name.Contains("Transparent"))
                    {
                        continue;
                    }
                    // The main texture is removed first, so the color is shown on its own instead
                    // of tinting the old texture.
                    meshRenderer.material.mainTexture = null;

                    // _Huetint is preferred; _Color is used only when the material lacks _Huetint.
                    if (meshRenderer.material.HasProperty("_Huetint"))
                    {
                        //La couleur peut être modifié dans les options.
                        meshRenderer.material.SetColor("_Huetint", color);
                    }
                    else if (meshRenderer.material.HasProperty("_Color"))
                    {
                        // Both the _Color property and the color property are set to the same
                        // value.
                        meshRenderer.material.SetColor("_Color", color);
                        //La couleur peut pas etre modifié dans les Options
                        //Cette couleur affecte tout, autant les motifs diffus, les bumps et le relief.
                        meshRenderer.material.color = color;
                    }
                }
            }
        }

        #endregion
    }
}
