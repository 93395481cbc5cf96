/*
 * Exposes per-user and machine-wide folders and the current Windows account name. Each is resolved
 * afresh from Environment or WindowsIdentity on every access.
 */
using System;
using System.IO;
using System.Security.Principal;

namespace DalveRo.Kit.Extensions
{
    /// <summary>
    /// Extensions to cope with shell and OS level features.
    /// </summary>
    public static class ShellExtensions
    {
        public static string AppDataFolder =>
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public static string CommonAppDataFolder =>
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Path.Combine returns relativePath unchanged when it is already rooted.
        /// </summary>
        public static string CreatePathToAppData(this string relativePath) =>
            Path.Combine(AppDataFolder, relativePath);

        public static string UserProfileFolder =>
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        public static string UserName => WindowsIdentity.GetCurrent().Name;
    }
}
