// Stand-in for Unity's scene management and localization: see Engine.cs. Scenes are not written, so
// loading one only tells its name to sceneLoaded. A string table is Localization/<name>.json, key to
// text, next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Localization.Tables;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Localization
{
    public class LocalizedStringTable
    {
        private readonly string _tableName;

        public LocalizedStringTable(string tableName) => _tableName = tableName;

        /// <summary>The table read from its file, null where there is none.</summary>
        public StringTable GetTable()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Localization", _tableName + ".json");
            return File.Exists(path) ? new StringTable(JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))) : null;
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTable
    {
        private readonly Dictionary<string, string> _entries;

        internal StringTable(Dictionary<string, string> entries) => _entries = entries;

        public StringTableEntry GetEntry(string key) => _entries.TryGetValue(key, out var text) ? new StringTableEntry(text) : null;
    }

    public class StringTableEntry
    {
        private readonly string _text;

        internal StringTableEntry(string text) => _text = text;

        public string GetLocalizedString() => _text;
    }
}
