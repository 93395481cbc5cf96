namespace DalveRo.SP.Module.ControlPanel.Event
{
	/// <summary>
	/// Event raised when config window change display state.
	/// </summary>
	internal sealed class ChangeViewDisplayRequestedEvent
	{
		/// <summary>
		/// True disables the dashboard window; false re-enables it.
		/// </summary>
		public bool HideRequested { get; set; }
	}
}
