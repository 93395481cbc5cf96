using System;
using System.IO;

namespace DalveRo.Library.Extension
{
    public static class ShellExtensions
    {
        public static string AppDataFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
        }

        public static string CommonAppDataFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        /// <summary>
        /// The path below the user's application data folder; an absolute path stays as it is.
        /// </summary>
        public static string CreatePathToAppData(this string relativePath)
        {
            return Path.Combine(AppDataFolder, relativePath);
        }
    }
}
