/*
 * Collects the settings page view models, gives them one localization object and the shared
 * Settings, and switches the shown page by name. Initialize must follow construction before the
 * page is used, because it selects the first page and creates the Update and Cancel commands. Save
 * and Purge pass on to every page in the order the pages were added.
 */
using wx = System.Windows;
using wxi = System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class SettingsPageModel : BindableBase, IPurgeable
	{
		private List<ISettingsViewModel> fViews = new List<ISettingsViewModel>();
		private string fActivePageName;
		private TransferViewModel fTransferView;

		#region construction

		public SettingsPageModel(
			ConnectViewModel connectView, WorkSetViewModel worksetView, LinkingViewModel linkingView,
			CreateViewModel createView, CheckinViewModel checkinView, SearchViewModel searchView,
			TransferViewModel transferView, LoggingViewModel loggingView, DragDropViewModel dragdropView,
			INls nls)
		{
			fViews.AddRange(new ISettingsViewModel[]
			{
				connectView, worksetView, linkingView, createView, checkinView,
				searchView, transferView, loggingView, dragdropView
			});
			fTransferView = transferView;

			Nls = nls.Create("Settings");
			// Each page gets the same localization object here, before Initialize, so
			// TransferViewModel can hand it on in its _InitializeCore.
			fViews.ForEach(v => v.Nls = Nls);
		}

		#endregion

		#region IPurgeable overrides

		public void Purge()
		{
			fViews?.ForEach(v => v.Purge());
			this.Nullify();
		}

		#endregion

		#region public properties

		public object Nls { get; }

		public object Content { get; private set; }

		/// <summary>
		/// Sorted alphabetically, so the list order does not follow the constructor order; a new
		/// array is built on each read.
		/// </summary>
		public IEnumerable<string> PageNames => fViews.Select(v => v.Name).OrderBy(n => n).ToArray();

		public string SelectedPageName
		{
			get { return fActivePageName; }
			set
			{
				if (SetProperty(ref fActivePageName, value))
				{
					_SetContent();
					this.OnPropertyChanged(nameof(SelectedPageName));
				}
			}
		}

		public wxi.ICommand UpdateCommand { get; private set; }

		public wxi.ICommand CancelCommand { get; private set; }

		#endregion

		#region public methods

		public void Initialize(Domain.Settings.Settings settings, XmlApp xmlapp, Action update, Action cancel)
		{
			fViews.ForEach(v => v.Initialize(settings));

			// Runs after the loop, so the base Initialize and _InitializeCore of the transfer page
			// have already run.
			fTransferView.Initialize(xmlapp);

			SelectedPageName = "Workset"; // hard-coded initial page name

			UpdateCommand = new DelegateCommand(update);
			CancelCommand = new DelegateCommand(cancel);
		}

		#endregion

		#region public methods

		public void Save()
		{
			fViews.ForEach(v => v.Save());
		}

		#endregion

		#region private methods

		private void _SetContent()
		{
			// Matches the Name each page reports; "Workset" finds WorkSetViewModel, and an unknown
			// name leaves Content null.
			Content = fViews.FirstOrDefault(v => v.Name == fActivePageName);
			this.OnPropertyChanged(nameof(Content));
		}

		#endregion
	}
}
