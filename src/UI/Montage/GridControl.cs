using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Grid of the montage
    /// </summary>
    public class GridControl : MonoBehaviour
    {
        /// <summary>
        /// Show or hide the grid
        /// </summary>
        public void ChangeGridVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
