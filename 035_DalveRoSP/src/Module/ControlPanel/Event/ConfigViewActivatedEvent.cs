using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Event
{
	/// <summary>
	/// Event raised when a config view is activated.
	/// </summary>
	internal sealed class ConfigViewActivatedEvent
	{
		/// <summary>
		/// Becomes the dashboard's ActiveView when the event is handled.
		/// </summary>
		public IConfigViewModel ActiveView { get; set; }
	}
}
