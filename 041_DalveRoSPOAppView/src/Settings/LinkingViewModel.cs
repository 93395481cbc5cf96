/*
 * Presents the reference mode setting as a selectable item whose description follows the
 * selection.
 */
namespace DalveRo.SPO.App.View.Settings
{
	using System.Collections.Generic;
	using System.Linq;

	internal sealed class LinkingViewModel : SettingsViewModelBase
	{
		public sealed override string Name => "Linking";

		public IEnumerable<RefModeItem> RefModes { get; private set; }

		public RefModeItem SelectedRefMode
		{
			get => _RefMode(fSettings.ReferenceModeValue);
			set
			{
				if (fSettings.ReferenceModeValue != value.Value)
				{
					fSettings.ReferenceModeValue = value.Value;
					OnPropertyChanged(nameof(SelectedRefMode));
					// The description is derived from the selection, so it is notified along with
					// it.
					OnPropertyChanged(nameof(RefModeDescription));
				}
			}
		}

		public string RefModeDescription => SelectedRefMode?.Description;

		/// <summary>
		/// A stored mode that matches no item falls back to the first item, so the view still shows
		/// a selection when the setting is unknown.
		/// </summary>
		private RefModeItem _RefMode(string mode)
		{
			return RefModes.FirstOrDefault(rm => rm.Value == mode)
				?? RefModes.First();
		}
	}

	internal sealed class RefModeItem
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public string Description { get; set; }
	}
}
