using System;

namespace Zalnorel.Core
{
    /// <summary>
    /// Events shared across the application
    /// </summary>
    public static class UsefullEvents
    {
        /// <summary>
        /// Invoked by the new montage command
        /// </summary>
        public static Action NewMontage;
    }
}
