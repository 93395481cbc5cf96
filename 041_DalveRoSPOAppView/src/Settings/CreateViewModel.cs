/*
 * Edits the recent-items maximum as text and stores only values that parse as integers.
 */
namespace DalveRo.SPO.App.View.Settings
{
	internal sealed class CreateViewModel : SettingsViewModelBase
	{
		public sealed override string Name => "Create";

		public string CreateRecentItemsMax
		{
			get => fSettings.CreateRecentItemsMax.ToString();
			set
			{
				if (int.TryParse(value, out int i))
				{
					if (fSettings.CreateRecentItemsMax != i)
					{
						fSettings.CreateRecentItemsMax = i;
						fSettings.Sanitize();
						OnPropertyChanged(nameof(CreateRecentItemsMax));
					}
				}
				else
				{
					// For text that does not parse, such as "abc", the notification makes the view
					// reread and show the stored number again.
					OnPropertyChanged(nameof(CreateRecentItemsMax));
				}
			}
		}
	}
}
