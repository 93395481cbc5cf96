using System;

namespace DalveRo.DS.Common.Events
{
	#region CommandDone
	/// <summary>
	/// Announces that the named command action has finished.
	/// </summary>
	public sealed class CommandDone
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandDone"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		public CommandDone(string action)
		{
			Action = action;
		}

		/// <summary>
		/// Gets the action.
		/// </summary>
		/// <value>
		/// The action.
		/// </value>
		public string Action { get; private set; }
	}
	#endregion
}
