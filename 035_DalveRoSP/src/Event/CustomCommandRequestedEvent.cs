using System.Collections.Generic;
using DalveRo.Library.Work;

namespace DalveRo.SP.Event
{
	/// <summary>
	/// Event to be raised when a platform custom command is requested.
	/// </summary>
	internal sealed class CustomCommandRequestedEvent
	{
		/// <summary>
		/// Identifies which custom command to run; the items it applies to travel alongside in
		/// Items.
		/// </summary>
		internal int ActionKey { get; set; }
		/// <summary>
		/// One dictionary of string values per item the command was requested on.
		/// </summary>
		internal IEnumerable<IDictionary<string, string>> Items { get; set; }
	}
}
