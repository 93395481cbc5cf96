/*
 * Offers the drop-data default as a choice among named modes, matched by their value string
 * against the stored setting. DropDataModes stays null until _InitializeCore has run.
 */
namespace DalveRo.SPO.App.View.Settings
{
	using System.Collections.Generic;
	using System.Linq;
	using DalveRo.Kit.Models;

	internal sealed class DragDropViewModel : SettingsViewModelBase
	{
		public sealed override string Name => "DragDrop";

		private protected sealed override void _InitializeCore()
		{
			DropDataModes = new NamedValue[]
			{
				new NamedValue(Nls.DropDataAsRef, "ref"),
				new NamedValue(Nls.DropDataAsCopy, "copy"),
				new NamedValue(Nls.DropDataPrompt, "")
			};
		}

		public IEnumerable<NamedValue> DropDataModes { get; private set; }

		public NamedValue DropDataDefault
		{
			// Returns null when the stored value matches no mode.
			get => DropDataModes.FirstOrDefault(mode => mode.Value == fSettings.DndRefOrCopy);
			set
			{
				if (fSettings.DndRefOrCopy != value.Value)
				{
					fSettings.DndRefOrCopy = value.Value;
					OnPropertyChanged(nameof(DropDataDefault));
				}
			}
		}
	}
}
