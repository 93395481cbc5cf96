namespace DalveRo.DS.Common.Events
{
	/// <summary>
	/// Announces that the adapter with the given id is ready.
	/// </summary>
	public sealed class AdapterReady
	{
		/// <summary>
		/// Gets or sets the adapter identifier.
		/// </summary>
		/// <value>
		/// The adapter identifier.
		/// </value>
		public int AdapterId { get; set; }
	}
}
