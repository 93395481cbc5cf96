/*
 * Event describing a newly created object: its folder id, its new data and a linked pending event
 * that Collect can fill in.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region ObjectCreated
	public sealed class ObjectCreated
	{
		#region Properties
		public string Trigger
		{
			get;
			set;
		}

		public CmsId FolderId
		{
			get;
			set;
		}

		public ICmsData NewData
		{
			get;
			set;
		}

		public string ObjectId
		{
			get {
				// ObjectId is null, not an empty string, when NewData is unset.
				return NewData != null ? NewData.ObjectId : null;
			}
		}

		public IPendingEvent PendingEvent
		{
			get;
			set;
		}
		#endregion

		#region Public Methdos
		/// <summary>
		/// Collects the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		public void Collect(ICmsObject obj)
		{
			// Only a CreateDone pending event receives the object; a null PendingEvent or any
			// other pending type makes Collect do nothing.
			var pending = PendingEvent as CreateDone;

			if (pending != null)
			{
				pending.Object = obj;
			}
		}
		#endregion
	}
	#endregion
}
