/*
 * Event carrying a sync result and trigger that are fixed at construction.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region FolderUpdated
	public sealed class FolderUpdated
	{
		#region Constructors
		public FolderUpdated(CmsSyncResult result, string trigger)
		{
			SyncResult = result;
			Trigger    = trigger;
		}
		#endregion

		#region Public Properties
		public CmsSyncResult SyncResult { get; private set; }
		public string        Trigger    { get; private set; }
		/// <summary>
		/// FromCache is the only member settable after construction and defaults to false when
		/// nobody sets it.
		/// </summary>
		public bool          FromCache  { get; set; }
		#endregion
	}
	#endregion
}
