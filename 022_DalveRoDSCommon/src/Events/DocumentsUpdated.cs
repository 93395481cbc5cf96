/*
 * Event pairing a sync result with the trigger string that caused it; both are set by the
 * constructor and have private setters, so subscribers can only read them.
 */
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region DocumentsUpdated
	public sealed class DocumentsUpdated
	{
		#region Constructors
		public DocumentsUpdated(CmsSyncResult result, string trigger)
		{
			SyncResult = result;
			Trigger    = trigger;
		}
		#endregion

		#region Public Properties
		public CmsSyncResult SyncResult { get; private set; }
		public string        Trigger    { get; private set; }
		#endregion
	}
	#endregion
}
