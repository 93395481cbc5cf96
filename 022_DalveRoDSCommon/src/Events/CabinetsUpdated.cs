using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region CabinetsUpdated
	/// <summary>
	/// Cabinet sync result plus the user whose default cabinet it concerns.
	/// </summary>
	public sealed class CabinetsUpdated
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CabinetsUpdated"/> class.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="user">The user.</param>
		public CabinetsUpdated(CmsSyncResult result, ICmsUser user)
		{
			SyncResult = result;
			_User      = user;
		}
		#endregion

		#region Public Properties
		public CmsSyncResult SyncResult { get; private set; }

		public string DefaultCabinet
		{
			// Read from the user on each access; a null user throws here.
			get { return _User.DefaultCabinet; }
		}

		public bool FromCache { get; set; }

		private ICmsUser _User { get; set; }
		#endregion
	}
	#endregion
}
