using System;
using UnityEngine;

namespace OneShot.UI
{
    /// <summary>
    /// Singleton showing the modals of the application
    /// </summary>
    public class ModalsManager : MonoBehaviour
    {
        #region Instance
        public static ModalsManager Instance;
        #endregion

        #region Variable
        /// <summary>
        /// Actions of the modal's confirm and cancel buttons
        /// </summary>
        private Action _onConfirm;
        private Action _onCancel;
        #endregion

        #region Unity Callback
        private void Awake()
        {
            Instance = this;
        }
        #endregion

        /// <summary>
        /// Show the modal asking to confirm or cancel
        /// </summary>
        /// <param name="title">Title of the modal</param>
        /// <param name="message">Message of the modal</param>
        /// <param name="onConfirm">Action of the confirm button</param>
        /// <param name="onCancel">Action of the cancel button</param>
        public void ShowConfirmCancelModal(string title, string message, Action onConfirm, Action onCancel)
        {
            Debug.Log($@"{title}: {message}");
            _onConfirm = onConfirm;
            _onCancel = onCancel;
        }

        /// <summary>
        /// Confirm button of the modal
        /// </summary>
        public void Confirm()
        {
            Close(_onConfirm);
        }

        /// <summary>
        /// Cancel button of the modal
        /// </summary>
        public void Cancel()
        {
            Close(_onCancel);
        }

        /// <summary>
        /// Close the modal and run the action of the button pressed
        /// </summary>
        private void Close(Action buttonAction)
        {
            _onConfirm = null;
            _onCancel = null;
            buttonAction?.Invoke();
        }
    }
}
