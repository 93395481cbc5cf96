namespace DalveRo.DS.Common.Models
{
	#region RelationInfo
	/// <summary>
	/// Links a relation id to the id of the object it targets.
	/// </summary>
	public sealed class RelationInfo
	{
		/// <summary>
		/// Gets or sets the relation identifier.
		/// </summary>
		/// <value>
		/// The relation identifier.
		/// </value>
		public string RelationId { get; set; }

		/// <summary>
		/// Gets or sets the target identifier.
		/// </summary>
		/// <value>
		/// The target identifier.
		/// </value>
		public string TargetId { get; set; }
	}
	#endregion
}
