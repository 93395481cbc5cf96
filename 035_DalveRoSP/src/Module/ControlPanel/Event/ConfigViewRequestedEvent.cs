using DalveRo.SP.Module.ControlPanel.Common;

namespace DalveRo.SP.Module.ControlPanel.Event
{
	/// <summary>
	/// Event raised when a config view mode is requested.
	/// </summary>
	internal sealed class ConfigViewRequestedEvent
	{
		public ConfigViewRequestedEvent(ViewMode viewMode) 
		{
			ViewMode = viewMode;
		}

		public ViewMode ViewMode { get; private set; }

		/// <summary>
		/// Settable by handlers so the requested switch can be refused.
		/// </summary>
		public bool IsCancelled { get; set; }
	}
}
