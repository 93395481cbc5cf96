namespace DalveRo.SP.Module.ControlPanel.Event
{
	/// <summary>
	/// Event raised when current config view must be closed.
	/// </summary>
	internal sealed class CloseViewRequestedEvent
	{
		/// <summary>
		/// Carries no data; receiving it closes the dashboard.
		/// </summary>
		public CloseViewRequestedEvent()
		{
		}
	}
}
