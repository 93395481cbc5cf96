/*
 * Event holding a sync result and a trigger, both set once by the constructor and read-only
 * afterwards.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region ObjectAdded
	public sealed class ObjectAdded
	{
		#region Constructors
		public ObjectAdded(CmsSyncResult result, string trigger)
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
