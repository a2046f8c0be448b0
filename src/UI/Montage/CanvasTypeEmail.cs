using UnityEngine;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Canvas typing an email
    /// </summary>
    public class CanvasTypeEmail : MonoBehaviour
    {
    }
}
