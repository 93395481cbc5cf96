using System.Windows;
using DalveRo.Library.Util;

namespace DalveRo.SP.View
{
	/// <summary>
	/// Utility class aggregating misc. view related features; E.g. resource cleanup
	/// </summary>
	internal static class ViewUtils
	{
		/// <summary>
		/// Clearing the owner and both shared dictionary caches drops references held to the closed
		/// window.
		/// </summary>
		public static void DisposeWindow( Window aWindow )
		{
			aWindow.Owner = null;
			_PurgeSharedResources();

			MemoryUtilities.Collect();
		}

		private static void _PurgeSharedResources()
		{
			MahApps.Metro.Styles.SharedResourceDictionary.Purge();
			SharedResourceDictionary.Purge();
		}
	}
}
