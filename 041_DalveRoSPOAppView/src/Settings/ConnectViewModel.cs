/*
 * Lets a view pick the connect platform from a list by translating between list positions and the
 * platform value held in the shared settings.
 */
namespace DalveRo.SPO.App.View.Settings
{
	using System.Collections.Generic;
	

	internal sealed class ConnectViewModel : SettingsViewModelBase
	{
		public sealed override string Name => "Connect";

		public IEnumerable<string> Platforms => new string[]
		{
			Nls.lblOnline,
			Nls.lblOnPremise,
			Nls.lblAny
		};

		/// <summary>
		/// The index order matches Platforms: 0 is online and 1 is on-premise. Any other index,
		/// such as -1 for no selection, becomes Any.
		/// </summary>
		public int SelectedPlatformIndex
		{
			get
			{
				switch (fSettings.ConnectPlatform)
				{
					case Domain.Platform.Online: return 0;
					case Domain.Platform.OnPremise: return 1;
					default: return 2;
				}
			}
			set
			{
				switch (value)
				{
					case 0: fSettings.ConnectPlatform = Domain.Platform.Online; break;
					case 1: fSettings.ConnectPlatform = Domain.Platform.OnPremise; break;
					default: fSettings.ConnectPlatform = Domain.Platform.Any; break;
				}
			}
		}
	}
}
