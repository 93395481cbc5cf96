using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DalveRo.Library.Extension;

namespace DalveRo.SP.View
{
	/// <summary>
	/// This class is borrowed from MahApps.Metro, and moved here to be usable independently.
	/// 
	/// This is a special resourcedictionary that is able to share it's resources with all the other one.
	/// Specially made for the custom alert window which is a second control and you don't
	/// have any access to the resources of the current active app.
	/// </summary>
	public class SharedResourceDictionary : ResourceDictionary
	{
		/// <summary>
		/// The first dictionary that sets a given Uri loads it and becomes the shared instance.
		/// Later ones merge that instance instead of loading it again. The cache stays filled until
		/// Purge.
		/// </summary>
		public static Dictionary<Uri, ResourceDictionary>		SharedDictionaries = new Dictionary<Uri, ResourceDictionary>();
		public static int	                                  Size { get { return SharedDictionaries.Count; } }

		/// <summary>
		/// Dictionaries that already merged a shared instance keep their reference after the purge.
		/// </summary>
		public static void Purge()
		{
			SharedDictionaries.Clear();
		}

		public new Uri	Source
		{
			get
			{
				// In design mode nothing is cached and the base Source is used.
				if( IsInDesignMode )
				{
					return base.Source;
				}

				return fSourceUri;
			}
			set
			{
				fSourceUri = value.Clone();

				if( ! IsInDesignMode )
				{ // Check if it's already in the merged dictionary
					if( SharedDictionaries.ContainsKey( value ) == false )
					{ // Add the dictionary to the shared dictionaries
						base.Source = value.Clone();
						SharedDictionaries.Add( value.Clone(), this );
						return;
					}
					// Add the dictionary to the merged dictionaries
					MergedDictionaries.Add( SharedDictionaries[value] );
				}

			}
		}

		private Uri	fSourceUri;

		private static bool IsInDesignMode
		{
			get { return (bool)DependencyPropertyDescriptor.FromProperty( DesignerProperties.IsInDesignModeProperty, typeof( DependencyObject ) ).Metadata.DefaultValue; }
		}
	}
}
