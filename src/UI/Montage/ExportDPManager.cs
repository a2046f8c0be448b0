using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Export of the montage
    /// </summary>
    public class ExportDPManager : MonoBehaviour
    {
    }
}
