using UnityEngine;
using UnityEngine.SceneManagement;

namespace OneShot.Managers
{
    /// <summary>
    /// State of the application
    /// </summary>
    public enum AppState
    {
        MainMenu,
        Montage
    }

    /// <summary>
    /// Singleton keeping the state of the application across the scenes
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        #region Instance
        public static GameManager Instance;
        #endregion

        #region Variable
        /// <summary>
        /// Is the user being asked to confirm leaving the application
        /// </summary>
        public bool InExitRequest;
        /// <summary>
        /// State of the application, following the loaded scene
        /// </summary>
        public AppState appState;
        #endregion

        #region Unity Callback
        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += this.OnSceneLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= this.OnSceneLoaded;
        }
        #endregion

        /// <summary>
        /// Callback called after a scene is loaded
        /// </summary>
        /// <param name="scene">The scene loaded</param>
        /// <param name="loadSceneMode">the scenes load mode</param>
        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            appState = scene.name == StaticStrings.SceneNames.Montage ? AppState.Montage : AppState.MainMenu;
        }
    }
}
