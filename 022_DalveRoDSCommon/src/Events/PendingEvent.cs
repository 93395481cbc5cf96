namespace DalveRo.DS.Common.Events
{
	#region PendingEvent
	/// <summary>
	/// Base for events that finish an operation on one object, tagged with trigger and object id.
	/// </summary>
	public abstract class PendingEvent : IPendingEvent
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId { get; set; }
	}
	#endregion
}
