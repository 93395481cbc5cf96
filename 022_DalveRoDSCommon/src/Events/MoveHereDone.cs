using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region MoveHereDone
	/// <summary>
	/// Reports a move from one object to another and which id to select afterwards.
	/// </summary>
	public sealed class MoveHereDone
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets from identifier.
		/// </summary>
		/// <value>
		/// From identifier.
		/// </value>
		public CmsId FromId { get; set; }

		/// <summary>
		/// Gets or sets to identifier.
		/// </summary>
		/// <value>
		/// To identifier.
		/// </value>
		public CmsId ToId { get; set; }

		/// <summary>
		/// Gets or sets the identifier to select.
		/// </summary>
		/// <value>
		/// The identifier to select.
		/// </value>
		public CmsId IdToSelect { get; set; }
	}
	#endregion
}
