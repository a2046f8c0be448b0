using OneShot.Managers;

namespace Zalnorel.Core
{
    /// <summary>
    /// Controller of the montage
    /// </summary>
    public static class MontageController
    {
        /// <summary>
        /// Object manager of the montage
        /// </summary>
        public static readonly ObjectManager om = new ObjectManager();
    }

    /// <summary>
    /// Manager of the montage's objects
    /// </summary>
    public class ObjectManager
    {
        /// <summary>
        /// Library the objects are placed from
        /// </summary>
        public OSLib library { get; private set; }

        public void setLibrary(OSLib osLib)
        {
            library = osLib;
        }
    }
}
