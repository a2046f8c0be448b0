/*
 * Turns the loaded object library's category tree into the entries shown in the montage library
 * explorer, and hands the library on to the montage scene when it loads. SaveOsLibrary stores a
 * new library and rebuilds the list; ReloadLibraryItems rebuilds from the stored one; both clear
 * libRootItems first because PrepareLibItemsData only appends. Top-level categories with
 * subcategories become root items merged by their localized uppercase name; categories holding
 * only objects each become a separate root named "Objects". Below a root, subcategories with
 * children become sub items merged by localized name, and categories holding objects become object
 * entries; levels deeper than that are not read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System.Linq;
using Zalnorel.Core;
using UnityEngine.Localization;

namespace OneShot.Managers
{
    /// <summary>
    /// Root item in Library
    /// </summary>
    public class LibRootItem
    {
        /// <summary>
        /// Localized display name; for top-level roots it is uppercased and used as the key for
        /// merging categories.
        /// </summary>
        public string Name;
        public LibIconLabel IconLabel;
        /// <summary>
        /// PrepareLibItemsData fills this only on top-level roots, giving at most one level of sub
        /// items.
        /// </summary>
        public List<LibRootItem> SubItems = new List<LibRootItem>();
        public List<LibObjectItem> ObjItems = new List<LibObjectItem>();

    }
    /// <summary>
    /// Object item in root item
    /// </summary>
    public class LibObjectItem
    {
        public string Name;
        /// <summary>
        /// The objects listed under this entry, taken from a library category's object list.
        /// </summary>
        public List<OSLibObject> ListObjects = new List<OSLibObject>();

    }
    //Load obj libraries at Game launch and create UI for montage scene
    public class ObjLibManager : MonoBehaviour
    {
        /// <summary>
        /// Library of Asset bundle loaded from JSON
        /// </summary>
        [HideInInspector]
        public OSLib OSLibraries;
        /// <summary>
        /// keeps all the objects informations from differents library
        /// </summary>
        [HideInInspector]
        public Dictionary<string, OSLibObject> objDictionary = new Dictionary<string, OSLibObject>();

        /// <summary>
        /// Items displayed in the library file explorer
        /// </summary>
        [HideInInspector]
        public List<LibRootItem> libRootItems = new List<LibRootItem>();

        /// <summary>
        /// Label associated with button that refer to ESPACES (DESIGNER)
        /// </summary>
        [HideInInspector]
        public string designerButtonName;
        /// <summary>
        /// Label associated with button that refer to ESPACES (EQUIPEMENT)
        /// </summary>
        [HideInInspector]
        public string equipmentButtonName;

        /// <summary>
        /// Label associated with button that refer to ESPACES (AMENAGEMENT)
        /// </summary>
        [HideInInspector]
        public string hardScapeButtonName;

        /// <summary>
        /// Subscriptions are paired with OnDisable so a disabled manager no longer reacts to new
        /// montages or scene loads.
        /// </summary>
        private void OnEnable()
        {
            UsefullEvents.NewMontage += this.ResetUI;

            SceneManager.sceneLoaded += this.OnSceneLoaded;
        }

        private void OnDisable()
        {
            UsefullEvents.NewMontage -= this.ResetUI;

            SceneManager.sceneLoaded -= this.OnSceneLoaded;
        }

        /// <summary>
        /// Callback called after a scene is loaded
        /// </summary>
        /// <param name="scene">The scene loaded</param>
        /// <param name="loadSceneMode">the scenes load mode</param>
        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Passes the library on only if one was stored before the montage scene loaded.
            if (scene.name == StaticStrings.SceneNames.Montage && OSLibraries != null)
            {
                MontageController.om.setLibrary(OSLibraries);
            }
        }

        /// <summary>
        /// Save the current library to the dictionary
        /// </summary>
        /// <param name="library">The library to save</param>
        public void SaveOsLibrary(OSLib library)
        {
            OSLibraries = library;
            // Cleared first because PrepareLibItemsData adds to the existing list instead of
            // replacing it.
            this.libRootItems.Clear();
            this.PrepareLibItemsData();
        }

        /// <summary>
        /// Reload the items of the library
        /// </summary>
        public void ReloadLibraryItems()
        {
            if (OSLibraries == null)
            {
                Debug.LogError("OSLibraries is null");
                return;
            }
            
            // Rebuilds with the stored library, for instance after the saved language changed.
            this.libRootItems.Clear();
            this.PrepareLibItemsData();
        }

        
        /// <summary>
        /// Prepare the library item to the file explorer
        /// </summary>
        public void PrepareLibItemsData()
        {
            if (OSLibraries == null)
            {
                Debug.LogError("OSLibraries is null");
                return;
            }
            
            // Uses the saved language id, or "en" when none is saved, for every displayed name.
            string languageId = PlayerPrefs.GetString(StaticStrings.languageSaveId, "en");
            Debug.Log("langauge id: " + languageId);
            foreach (var item in OSLibraries.GetCategoryList())
            {
                // Three cases: a category with subcategories builds or joins a root item; one with
                // only objects gets its own "Objects" root; one with neither is skipped.
                if (item.GetCategoryList().Count > 0)
                {
                    LibRootItem libRootItem = null;
                    // Two top-level categories whose localized names are equal once uppercased
                    // share one root item.
                    string rootItemName = item.GetText(languageId).ToUpper();
                    foreach (var rootItemTmp in libRootItems)
                    {
                        if (rootItemTmp.Name.Equals(rootItemName))
                        {
                            libRootItem = rootItemTmp;
                            break;
                        }
                    }

                    if (libRootItem == null)
                    {
                        // The icon is chosen from the English name so it is the same in every
                        // language, while the stored button names keep the localized text.
                        string itemName = item.GetText("en").ToUpper();
                        LibIconLabel iconLabel = LibIconLabel.Client;
                        if (itemName.Equals("DESIGNER"))
                        {
                            iconLabel = LibIconLabel.Designer;
                            // The button name is recorded only when this root is first created; a
                            // later category merging into it does not change it.
                            designerButtonName = rootItemName;
                        }
                        else if (itemName.Equals("EQUIPMENT"))
                        {
                            iconLabel = LibIconLabel.Equipement;
                            equipmentButtonName = rootItemName;
                        }
                        else if (itemName.Equals("HARDSCAPE"))
                        {
                            iconLabel = LibIconLabel.Amenagement;
                            hardScapeButtonName = rootItemName;
                        }
                        else if (itemName.Equals("LANDSCAPE"))
                        {
                            iconLabel = LibIconLabel.Landscape;
                        }
                        else
                        {
                            iconLabel = LibIconLabel.Client;
                        }

                        libRootItem = new LibRootItem();
                        libRootItem.Name = rootItemName;
                        libRootItem.IconLabel = iconLabel;

                        libRootItems.Add(libRootItem);
                    }

                    // Second level: subcategories with children become sub items; childless ones
                    // holding objects become object entries directly on the root.
                    foreach (var subRootItem in item.GetCategoryList())
                    {
                        if (subRootItem.GetCategoryList().Count > 0)
                        {
                            LibRootItem libSubRootItem = null;
                            // Sub items are merged by localized name without uppercasing, unlike
                            // the roots.
                            string subRootItemName = subRootItem.GetText(languageId);
                            foreach (var rootItemTmp in libRootItem.SubItems)
                            {
                                if (rootItemTmp.Name.Equals(subRootItemName))
                                {
                                    libSubRootItem = rootItemTmp;
                                    break;
                                }
                            }

                            if (libSubRootItem == null)
                            {
                                libSubRootItem = new LibRootItem();
                                libSubRootItem.Name = subRootItemName;
                                libSubRootItem.IconLabel = LibIconLabel.Client;
                                libRootItem.SubItems.Add(libSubRootItem);

                            }

                            // Third level: each category with objects becomes one object entry;
                            // its own subcategories are not read.
                            foreach (var libObjTmp in subRootItem.GetCategoryList())
                            {
                                if (libObjTmp.GetObjectList().Count > 0)
                                {
                                    string libObjectName = libObjTmp.GetText(languageId);
                                    LibObjectItem libObjectTile = new LibObjectItem();
                                    libObjectTile.Name = libObjectName;
                                    libObjectTile.ListObjects = libObjTmp.GetObjectList();
                                    libSubRootItem.ObjItems.Add(libObjectTile);

                                }
                            }
                        }
                        else
                        {
                            if (subRootItem.GetObjectList().Count > 0)
                            {
                                string libObjectName = subRootItem.GetText(languageId);
                                LibObjectItem libObjectTile = new LibObjectItem();
                                libObjectTile.Name = libObjectName;
                                libObjectTile.ListObjects = subRootItem.GetObjectList();
                                libRootItem.ObjItems.Add(libObjectTile);
                            }
                        }
                    }
                }
                else if (item.GetObjectList().Count > 0)
                {
                    // A new root named "Objects" is created for every such category, so two
                    // object-only categories give two roots with the same name.
                    LibRootItem mainLibRootItem = new LibRootItem();
                    mainLibRootItem.Name = "Objects";
                    mainLibRootItem.IconLabel = LibIconLabel.Client;
                    libRootItems.Add(mainLibRootItem);
                    LibObjectItem libObjectTile = new LibObjectItem();
                    // The entry name comes from the default text, not from the saved language.
                    libObjectTile.Name = item.GetDefaultText();
                    libObjectTile.ListObjects = item.GetObjectList();
                    mainLibRootItem.ObjItems.Add(libObjectTile);
                }
            }
        }
        /// <summary>
        /// Runs on every new montage, but only logs and leaves the library items as they are.
        /// </summary>
        private void ResetUI()
        {
            Debug.Log(@"Reset UI Montage elements");
        }
    }
}
