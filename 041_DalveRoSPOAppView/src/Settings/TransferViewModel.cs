/*
 * Wraps the XmlApp editor as the Transfer settings page: the base Initialize passes the
 * localization to it, Initialize(XmlApp) loads the data and exposes the editor as Content, and
 * Save forwards to it.
 */
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class TransferViewModel : SettingsViewModelBase
	{
		private XmlAppViewModel fXmlAppView;

		#region construction

		public TransferViewModel(XmlAppViewModel xmlappView)
		{
			fXmlAppView = xmlappView;
		}

		#endregion

		#region base overrides

		public override string Name => "Transfer";

		#endregion

		#region SettingsViewModelBase overrides

		private protected sealed override void _InitializeCore()
		{
			fXmlAppView.Nls = Nls;
		}

		#endregion

		public void Initialize(XmlApp xmlapp)
		{
			fXmlAppView.Initialize(xmlapp);
			// Content stays null until this overload runs.
			Content = fXmlAppView;
		}

		#region public properties

		public object Content { get; private set; }

		#endregion

		#region SettingsViewModelBase overrides

		private protected override void _SaveCore()
		{
			fXmlAppView.Save();
		}

		#endregion
	}
}
