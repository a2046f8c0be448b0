using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Avatar of the montage, its model being its child objects
    /// </summary>
    public class Avatar : MonoBehaviour
    {
        /// <summary>
        /// Is the avatar locked against being moved
        /// </summary>
        public static bool Locked;

        /// <summary>
        /// Is the avatar's model shown
        /// </summary>
        private bool _displayAvatar = true;

        /// <summary>
        /// Property for the model's visibility; the avatar object itself stays active
        /// </summary>
        public bool DisplayAvatar
        {
            get => _displayAvatar;
            set
            {
                _displayAvatar = value;
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(value);
                }
            }
        }
    }
}
