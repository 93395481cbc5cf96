/*
 * Gathers ditamap files and a target folder from dialogs, then runs one Migrator per file and
 * lists its progress as colored messages. The source is either files picked directly, which leaves
 * fSourceDir empty, or a folder searched recursively, which sets fSourceDir. Save uses fSourceDir
 * to rebuild the subfolder layout under the target. The browse handlers fill fDitamaps, fSourceDir
 * and fTargetDir, and btnMigrate_Click checks them before Migrate reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using Microsoft.Win32;

namespace DitamapMigrator
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Full paths of the ditamaps to migrate; ResetSource clears it before each new source
		/// choice, so selections never pile up.
		/// </summary>
		IList<string>		fDitamaps	= new List<string>();
		string				fSourceDir	= string.Empty;
		string				fTargetDir	= string.Empty;
		public ObservableCollection<Message>	Messages	{ get; }= new ObservableCollection<Message>();

		public MainWindow()
		{
			InitializeComponent();
		}

		private void btnBrowseSource_Click( object sender, RoutedEventArgs e)
		{
			// In file mode fSourceDir stays empty after ResetSource, so each migrated map is saved
			// directly in the target folder.
			if( rdoBrowseFile.IsChecked == true)
			{
				var	dlgOpen = new Microsoft.Win32.OpenFileDialog
				{
					Multiselect	= true,
					Filter		= "Ditamap files (*.ditamap)|*.ditamap|XML files (*.xml)|*.xml|All files (*.*)|*.*"
				};
				if( dlgOpen.ShowDialog() == true)
				{
					ResetSource();
					foreach( var fn in dlgOpen.FileNames)
					{
						fDitamaps.Add( fn);
					}
					// One file shows its full path; several show only their names joined by "; ",
					// e.g. "a.ditamap; b.ditamap".
					if( dlgOpen.FileNames.Count() == 1)
					{
						txtSource.Text = string.Join( "; ", new[] { dlgOpen.FileNames.First()});
					}
					else
					{
						var	ss = dlgOpen.FileNames
									.Select( fn =>
										{
											return Path.GetFileName( fn);
										}).ToArray();
						txtSource.Text = string.Join( "; ", ss);
					}
				}
				return;
			}
			using( var dlg = new FolderBrowserDialog())
			{
				if( dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					ResetSource();
					var	path = dlg.SelectedPath;
					txtSource.Text	= path;
					fSourceDir 	= path;
					// In folder mode the list is filled by a recursive search instead of by the
					// dialog.
					Collect();
				}
			}
		}

		private void btnBrowseTarget_Click( object sender, RoutedEventArgs e)
		{
			using( var dlg = new FolderBrowserDialog())
			{
				// Reopens the dialog on the previous target when one was chosen.
				if( !string.IsNullOrEmpty( fTargetDir))
				{
					dlg.SelectedPath = fTargetDir;
				}
				if( dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var	path = dlg.SelectedPath;
					txtTarget.Text	= path;
					fTargetDir	= path;
				}
			}
		}

		private void btnMigrate_Click( object sender, RoutedEventArgs e)
		{
			// The checks run in order and stop at the first failure, so at most one warning
			// appears.
			if( fDitamaps.Count == 0)
			{
				Warn( "There are no ditamaps to migrate.");
				return;
			}
			if( fTargetDir.Length == 0)
			{
				Warn( "The target folder is not selected.");
				return;
			}
			if( !Directory.Exists( fTargetDir))
			{
				Warn( "The target folder is not valid.");
				return;
			}
			Migrate();
		}

		private void btnOpenToFolder_Click( object sender, RoutedEventArgs e)
		{
			if( Directory.Exists( fTargetDir))
			{
				Process.Start( fTargetDir);
			}
			else if( !string.IsNullOrEmpty( fTargetDir))
			{
				Warn( $"'{fTargetDir}' does not exist.");
			}
		}

		private void btnClose_Click( object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Collect()
		{
			Messages.Clear();
			Notify( $"collecting *.ditamap files in '{fSourceDir}'.");
			try
			{
				// Searches every subfolder; an exception ends the search, keeps the files already
				// added and is shown as a warning.
				foreach( var file in Directory.EnumerateFiles( fSourceDir, "*.ditamap", SearchOption.AllDirectories))
				{
					fDitamaps.Add( file);
				}
			}
			catch( Exception ex)
			{
				Warn( ex.Message);
			}
			if( fDitamaps.Count == 0)
			{
				Warn( $"cannot find any files with extension '.ditamap' in '{fSourceDir}'.");
			}
		}

		private void Migrate()
		{
			Messages.Clear();

			foreach( string file in fDitamaps)
			{
				// A new Migrator for each file keeps each document's state apart, and its Notify
				// and Warn messages go to this window's list.
				var ins = new Migrator( fSourceDir, file, fTargetDir)
						{
							Notify	= Notify,
							Warn	= Warn
						};

				// A failure in one map is reported and the loop goes on to the next.
				try
				{
					Head( $"=== {Path.GetFileName( file)} ===");
					ins.Run();
				}
				catch( Exception ex)
				{
					Warn( ex.Message);
				}
			}
		}

		private void ResetSource()
		{
			fDitamaps.Clear();
			fSourceDir	= string.Empty;
		}

		private void Head( string msg)
		{
			Messages.Add( new Message { Text = msg, Foreground = Brushes.Navy});
		}

		private void Notify( string msg)
		{
			Messages.Add( new Message { Text = msg, Foreground = Brushes.Black});
		}

		private void Warn( string msg)
		{
			Messages.Add( new Message { Text = msg, Foreground = Brushes.Maroon});
		}
	}
}
