using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region DeleteDone
	/// <summary>
	/// Reports a deletion: the deleted id, the object it was removed from and the id to select
	/// next.
	/// </summary>
	public sealed class DeleteDone
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>
		/// The identifier.
		/// </value>
		public CmsId Id { get; set; }

		/// <summary>
		/// Gets or sets from identifier.
		/// </summary>
		/// <value>
		/// From identifier.
		/// </value>
		public CmsId FromId { get; set; }

		/// <summary>
		/// Gets or sets the id to select.
		/// </summary>
		/// <value>
		/// The id to select.
		/// </value>
		public CmsId IdToSelect { get; set; }
	}
	#endregion
}
