using Localize.Core;
using OneShot.Managers;
using UnityEngine;
using UnityEngine.Localization;

namespace OneShot.UI.Montage
{
    /// <summary>
    /// Right menu of the montage
    /// </summary>
    public class RightMenuHolderMontage : MonoBehaviour
    {
        readonly LocalizedStringTable _stringTableMainMenu = new LocalizedStringTable("MainMenu");

        /// <summary>
        /// Ask to confirm leaving the montage when the window is closed
        /// </summary>
        public void CheckExitCloseCall()
        {
            GameManager.Instance.InExitRequest = true;
            ModalsManager.Instance.ShowConfirmCancelModal(_stringTableMainMenu.TryGetLocalizedValue(StaticStrings.ButtonExit),
                _stringTableMainMenu.TryGetLocalizedValue(StaticStrings.MessageAreYouSureExit),
                () => { StartCoroutine(UsefulFunctions.Deactivate(true, false)); },
                () => { GameManager.Instance.InExitRequest = false; });
        }
    }
}
