/*
 * Hosts the settings page in a window and answers the ISettingsView calls. Initialize passes the
 * settings, the transfer data and the update and cancel actions to the page, ShowSettingsPage
 * places the page in Content, Save forwards to the page, and Display hands this model to the
 * launcher. If Display runs before ShowSettingsPage, Content is still null.
 */
using wx = System.Windows;
using wxc = System.Windows.Controls;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.App.Settings;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;
using System;

namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class SettingsWindowModel : WindowModelBase, ISettingsView
	{
		private SettingsPageModel fSettingsPage;
		private ILauncher fLauncher;

		#region construction

		public SettingsWindowModel(SettingsPageModel settingsPage, ILauncher launcher, INls nls)
		{
			fSettingsPage = settingsPage;
			Nls = nls.Create("Settings");
			fLauncher = launcher;
		}

		#endregion

		#region WindowModelBase overrides

		protected override void PurgeCore()
		{
			// Purges the page and the launcher it holds before the base class cleanup runs.
			fSettingsPage?.Purge();
			fLauncher?.Purge();
			base.PurgeCore();
		}

		#endregion

		#region public properties

		public object Nls { get; }

		public object Content { get; private set; }

		#endregion

		#region public methods

		public void Initialize(Domain.Settings.Settings settings, XmlApp xmlapp, Action update, Action cancel)
		{
			fSettingsPage.Initialize(settings, xmlapp, update, cancel);
		}

		#endregion

		#region ISettingsView overrides

		public void ShowSettingsPage()
		{
			_ShowContent(fSettingsPage);
		}

		public void Save()
		{
			fSettingsPage.Save();
		}

		public void Display()
		{
			fLauncher.Show(this);
		}

		public void UpdateProgress(string msg, TextType type = TextType.Info) { }

		public void UpdateState(string state, Action close = null) { }

		#endregion

		#region private methods

		private void _ShowContent(BindableBase page)
		{
			// Notification is raised only when the reference changes, so repeated ShowSettingsPage
			// calls do not rebind.
			if (Content != page)
			{
				Content = page;
				this.OnPropertyChanged(() => Content);
			}
		}

		#endregion
	}
}
