using UnityEngine.Localization;

namespace Localize.Core
{
    /// <summary>
    /// Reading of the localized string tables
    /// </summary>
    public static class LocalizedStringTableExtensions
    {
        /// <summary>
        /// Localized string of the key, the key itself where the table or the entry is missing
        /// </summary>
        public static string TryGetLocalizedValue(this LocalizedStringTable table, string key)
        {
            // A null table and a missing entry both give a null entry, so both fall back to the
            // key itself.
            var entry = table.GetTable()?.GetEntry(key);
            return entry != null ? entry.GetLocalizedString() : key;
        }
    }
}
