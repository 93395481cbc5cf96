/*
 * Backs the logging settings page with a debug-logging toggle stored in the shared settings and
 * two commands. Both commands work on the directory that holds the configured log path. One opens
 * the file LatestFile returns in the shell's text viewer, and the other calls DeleteAll on that
 * directory.
 */
namespace DalveRo.SPO.App.View.Settings
{
	using System.IO;
	using System.Windows.Input;
	using Domain;
	using Kit.Wpf.Commands;
	using Kit.Wpf.Service;
	using Kit.Extensions;

	internal sealed class LoggingViewModel : SettingsViewModelBase
	{
		private EnvPaths fEnv;
		private IShellService fShell;

		public LoggingViewModel(EnvPaths env, IShellService shell)
		{
			fEnv = env;
			fShell = shell;
		}

		public sealed override string Name => "Logging";

		public bool LoggingDebugEnabled
		{
			get => fSettings.LoggingDebugEnabled;
			set
			{
				if (fSettings.LoggingDebugEnabled != value)
				{
					fSettings.LoggingDebugEnabled = value;
					OnPropertyChanged(nameof(LoggingDebugEnabled));
				}
			}
		}

		public ICommand OpenLogFileCommand
		{
			// Each read builds a new command object.
			get => new DelegateCommand(_OpenLogFile);
		}

		public ICommand PurgeLogsCommand
		{
			get => new DelegateCommand(_PurgeLogs);
		}

		private void _OpenLogFile()
		{
			string logDir = Path.GetDirectoryName(fEnv.CmsLogPath);
			var fileInfo = logDir.LatestFile();
			// If LatestFile returns null, nothing is opened.
			if (fileInfo != null)
			{
				fShell.StartTextViewer(fileInfo.FullName);
			}
		}

		private void _PurgeLogs()
		{
			string logDir = Path.GetDirectoryName(fEnv.CmsLogPath);
			logDir.DeleteAll();
		}
	}
}
