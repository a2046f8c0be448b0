using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Instantiation of the montage's objects
    /// </summary>
    public class ObjInstanciation : MonoBehaviour
    {
        /// <summary>
        /// Has the frame rate warning been shown
        /// </summary>
        public static bool FrameRateWarning;
        /// <summary>
        /// Frames counted under the frame rate
        /// </summary>
        public static int CounterFrameRate;
    }
}
