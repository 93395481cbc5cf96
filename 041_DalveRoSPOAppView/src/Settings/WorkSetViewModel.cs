/*
 * Edits the recent-paths limit as text for the Workset page and opens the work sets folder through
 * the shell service.
 */
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;
using System.Windows.Input;

namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class WorkSetViewModel : SettingsViewModelBase
	{
		private EnvPaths fEnv;
		private IShellService fShell;

		#region construction

		public WorkSetViewModel(EnvPaths env, IShellService shell)
		{
			fEnv = env;
			fShell = shell;
		}

		#endregion

		#region base overrides

		public override string Name => "Workset";

		#endregion

		#region public properties

		public string WorkSetRecentPathsMax
		{
			get { return fSettings.WorkSetRecentPathsMax.ToString(); }
			set
			{
				int count;
				// When parsing fails, the setter still raises notification so the box re-reads the
				// stored number: typing "abc" over 10 shows 10 again, while parsing "10" over 10
				// does nothing.
				if (int.TryParse(value, out count))
				{
					if (fSettings.WorkSetRecentPathsMax != count)
					{
						fSettings.WorkSetRecentPathsMax = count;
						// Sanitize runs after each accepted number, and the notification makes the
						// binding re-read the stored value.
						fSettings.Sanitize();
						this.OnPropertyChanged(nameof(WorkSetRecentPathsMax));
					}
				}
				else { this.OnPropertyChanged(nameof(WorkSetRecentPathsMax)); }
			}
		}

		public ICommand OpenWorkSetsFolderCommand => new DelegateCommand(_OpenWorkSetsFolder);

		#endregion

		#region private methods

		private void _OpenWorkSetsFolder()
		{
			fShell.StartExplorer(fEnv.CmsWorkSetsDir);
		}

		#endregion
	}
}
