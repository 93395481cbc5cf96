namespace DalveRo.DS.Common.Events
{
	#region OperationCancelled
	/// <summary>
	/// Announces that the operation for this trigger was cancelled.
	/// </summary>
	public sealed class OperationCancelled
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }
	}
	#endregion
}
