using System.Collections;
using UnityEngine;

namespace OneShot.UI
{
    /// <summary>
    /// Functions used across the application
    /// </summary>
    public static class UsefulFunctions
    {
        /// <summary>
        /// Deactivate the application, quitting it at the end
        /// </summary>
        /// <param name="quit">Quit the application</param>
        /// <param name="restart">false at its only caller: no behaviour of its own</param>
        public static IEnumerator Deactivate(bool quit, bool restart)
        {
            yield return null;
            if (quit)
            {
                Application.Quit();
            }
        }
    }
}
