using System.Windows.Media;

namespace DitamapMigrator
{
	/// <summary>
	/// One line of the progress log that MainWindow fills and the list box shows.
	/// </summary>
	public sealed class Message
	{
		public string	Text		{ get; set; }
		public Brush	Foreground	{ get; set; }
	}
}
