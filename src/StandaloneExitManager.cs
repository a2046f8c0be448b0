/*
 * Handles the application's quit requests: the first request is refused, and the user gets a
 * confirmation instead. Outside the montage state it sets GameManager.Instance.InExitRequest and
 * shows a confirm/cancel modal; confirming starts UsefulFunctions.Deactivate and cancelling clears
 * the flag. In the montage state it hands the request to the montage right menu. A request is
 * allowed through only while InExitRequest is already set.
 */
using Localize.Core;
using OneShot.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace OneShot.Managers
{
    public class StandaloneExitManager : MonoBehaviour
    {
        /// <summary>
        /// Localized strings for the exit modal come from the "MainMenu" table.
        /// </summary>
        readonly LocalizedStringTable _stringTableMainMenu = new LocalizedStringTable("MainMenu");
        void OnEnable()
        {
            // Subscribed only while enabled; unity quits without asking when no handler returns
            // false.
            Application.wantsToQuit += OnApplicationWantsToQuit;
        }

        void OnDisable()
        {
            Application.wantsToQuit -= OnApplicationWantsToQuit;
        }
        
        bool OnApplicationWantsToQuit()
        {
            Debug.Log("Application is about to quit.");
            // Once the flag is set, every later quit attempt goes through, including one made
            // while the confirmation modal is still open.
            if (GameManager.Instance.InExitRequest)
            {
                return true;
            }
            else if (GameManager.Instance.appState != AppState.Montage)
            {
                // The flag is set before the modal is shown and is cleared only by the cancel
                // callback.
                GameManager.Instance.InExitRequest = true;
                ModalsManager.Instance.ShowConfirmCancelModal(_stringTableMainMenu.TryGetLocalizedValue(StaticStrings.ButtonExit),
                    _stringTableMainMenu.TryGetLocalizedValue(StaticStrings.MessageAreYouSureExit),
                    () => { StartCoroutine(UsefulFunctions.Deactivate(true,false)); },
                    () => { GameManager.Instance.InExitRequest = false; });
            }
            else
            {
                // In the montage state the flag is not set here, so the quit stays refused until
                // the right menu's own handling changes it.
                MontageManager.Instance.CanvasMontage.RightMenuHolderMontage.CheckExitCloseCall();
            }
            // Returning false cancels this quit attempt in every branch that showed a prompt.
            return false;
        }
    }
}
