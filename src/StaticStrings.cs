namespace OneShot.Managers
{
    /// <summary>
    /// Names and keys shared across the application
    /// </summary>
    public static class StaticStrings
    {
        /// <summary>
        /// PlayerPrefs key of the language id
        /// </summary>
        public const string languageSaveId = "LanguageId";

        #region MainMenu table keys
        public const string ButtonExit = "ButtonExit";
        public const string MessageAreYouSureExit = "MessageAreYouSureExit";
        #endregion

        public static class SceneNames
        {
            public const string Montage = "Montage";
        }
    }
}
