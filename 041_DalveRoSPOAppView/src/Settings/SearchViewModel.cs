/*
 * Exposes the search settings of the page by reading and writing the shared Settings object the
 * base class receives in Initialize, so no property may be used before Initialize has run. The
 * numeric setters call Sanitize after each change, and the change notification makes bound
 * controls re-read the getter.
 */
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;
using System.Windows.Input;

namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class SearchViewModel : SettingsViewModelBase
	{
		private EnvPaths fEnv;
		private IShellService fShell;

		#region construction

		public SearchViewModel(EnvPaths env, IShellService shell)
		{
			fEnv = env;
			fShell = shell;
		}

		#endregion

		#region base overrides

		public override string Name => "Search";

		#endregion

		#region public properties

		public int SearchRowLimit
		{
			get { return fSettings.SearchRowLimit; }
			// Compares and writes SearchRowLimitValue while the getter reads SearchRowLimit; an
			// equal value skips both Sanitize and the notification.
			set
			{
				if (fSettings.SearchRowLimitValue != value)
				{
					fSettings.SearchRowLimitValue = value;
					fSettings.Sanitize();
					this.OnPropertyChanged(nameof(SearchRowLimit));
				}
			}
		}

		public bool SearchKQLEnabled
		{
			get { return fSettings.SearchKQLEnabled; }
			set
			{
				if (fSettings.SearchKQLEnabled != value)
				{
					fSettings.SearchKQLEnabled = value;
					this.OnPropertyChanged(nameof(SearchKQLEnabled));
				}
			}
		}

		public int SearchKQLSnippetLength
		{
			get { return fSettings.SearchKQLSnippetLength; }
			set
			{
				if (fSettings.SearchKQLSnippetLength != value)
				{
					fSettings.SearchKQLSnippetLength = value;
					fSettings.Sanitize();
					this.OnPropertyChanged(nameof(SearchKQLSnippetLength));
				}
			}
		}

		/// <summary>
		/// A new DelegateCommand is built on each read; running it opens the query plans folder
		/// through the shell service.
		/// </summary>
		public ICommand OpenQueryPlansFolderCommand => new DelegateCommand(_OpenQueryPlansFolder);

		#endregion

		#region private methods

		private void _OpenQueryPlansFolder()
		{
			fShell.StartExplorer(fEnv.CmsQueryPlansDir);
		}

		#endregion
	}
}
