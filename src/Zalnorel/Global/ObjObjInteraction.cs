using System.Collections.Generic;
using UnityEngine;

namespace Zalnorel.Global
{
    /// <summary>
    /// Selection of the montage's objects
    /// </summary>
    public class ObjObjInteraction
    {
        /// <summary>
        /// The one selected object
        /// </summary>
        public GameObject SelectedObject { get; private set; }
        /// <summary>
        /// Objects selected together
        /// </summary>
        public readonly List<GameObject> ObjsSelection = new List<GameObject>();

        /// <summary>
        /// Select an object
        /// </summary>
        /// <param name="obj">Object to select, null clears the selection</param>
        /// <param name="addToSelection">Add the object to the objects selected together</param>
        public void SetSelected(GameObject obj, bool addToSelection)
        {
            if (addToSelection)
            {
                ObjsSelection.Add(obj);
                return;
            }
            SelectedObject = obj;
            ObjsSelection.Clear();
        }
    }
}
