using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OneShot.Managers
{
    /// <summary>
    /// Library of objects whose assets stand in an asset bundle, read from JSON
    /// </summary>
    public class OSLib
    {
        public string Name;
        /// <summary>
        /// Folder of the library's asset bundle
        /// </summary>
        public string AssetBundlePath;
        public int Version;
        public List<OSLibCategory> Categories = new List<OSLibCategory>();

        public List<OSLibCategory> GetCategoryList()
        {
            return Categories;
        }

        /// <summary>
        /// Once read, each object of the library knows it
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (var category in Categories)
            {
                category.SetLibrary(this);
            }
        }
    }

    /// <summary>
    /// Category of a library, holding sub-categories and objects
    /// </summary>
    public class OSLibCategory
    {
        /// <summary>
        /// Texts of the category by language id, the first one given being the default
        /// </summary>
        public Dictionary<string, string> Texts = new Dictionary<string, string>();
        public List<OSLibCategory> Categories = new List<OSLibCategory>();
        public List<OSLibObject> Objects = new List<OSLibObject>();

        /// <summary>
        /// Text in that language, the default text where it is missing
        /// </summary>
        public string GetText(string languageId)
        {
            return Texts.TryGetValue(languageId, out var text) ? text : GetDefaultText();
        }

        public string GetDefaultText()
        {
            return Texts.Values.FirstOrDefault();
        }

        public List<OSLibCategory> GetCategoryList()
        {
            return Categories;
        }

        public List<OSLibObject> GetObjectList()
        {
            return Objects;
        }

        internal void SetLibrary(OSLib library)
        {
            Objects.ForEach(obj => obj.Library = library);
            Categories.ForEach(category => category.SetLibrary(library));
        }
    }

    /// <summary>
    /// Object of a library
    /// </summary>
    public class OSLibObject
    {
        public string Name;
        internal OSLib Library;

        public OSLib GetLibrary()
        {
            return Library;
        }
    }

    /// <summary>
    /// Look of a library: asset names in the bundle, and the scale it is applied with
    /// </summary>
    public class OSLibLook
    {
        public string FilePath;
        public string FilePath2;
        public float Scale = 1f;

        public string GetFilePath()
        {
            return FilePath;
        }

        public string GetFilePath2()
        {
            return FilePath2;
        }

        public float GetScale()
        {
            return Scale;
        }
    }

    public class OSLibTexture : OSLibLook { }

    public class OSLibMaterial : OSLibLook { }
}
