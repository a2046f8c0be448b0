using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Background image of the montage
    /// </summary>
    public class BgImgManager : MonoBehaviour
    {
    }
}
