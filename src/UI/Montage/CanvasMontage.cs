/*
 * Exposes, read-only, the right menu that the scene sets into a private serialized field.
 */
using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Canvas of the montage
    /// </summary>
    public class CanvasMontage : MonoBehaviour
    {
        #region Inspector
        /// <summary>
        /// Filled by name through Inspector.Set.
        /// </summary>
        [SerializeField]
        private RightMenuHolderMontage rightMenuHolderMontage;
        #endregion

        #region Encapsulation
        public RightMenuHolderMontage RightMenuHolderMontage => rightMenuHolderMontage;
        #endregion
    }
}
