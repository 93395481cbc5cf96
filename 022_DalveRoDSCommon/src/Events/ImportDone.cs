using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region ImportDone
	/// <summary>
	/// Reports an import into a folder and which id to select afterwards.
	/// </summary>
	public sealed class ImportDone
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the folder identifier.
		/// </summary>
		/// <value>
		/// The folder identifier.
		/// </value>
		public CmsId FolderId { get; set; }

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
