namespace DalveRo.DS.Common.Events
{
	#region MessagePosted
	/// <summary>
	/// A status message for a trigger; Appending adds it to earlier text instead of replacing it.
	/// </summary>
	public sealed class MessagePosted
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>
		/// The message.
		/// </value>
		public string Message { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [appending].
		/// </summary>
		/// <value>
		///   <c>true</c> if [appending]; otherwise, <c>false</c>.
		/// </value>
		public bool Appending { get; set; }
	}

	/// <summary>
	/// Ends the message stream for a trigger.
	/// </summary>
	public sealed class FinishMessage
	{
		public string Trigger { get; set; }
	}
	#endregion
}
