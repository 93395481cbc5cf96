namespace DalveRo.DS.Common.Models
{
	#region ObjectIdInfo
	/// <summary>
	/// Immutable pair of an object id and whether it is the current version.
	/// </summary>
	public sealed class ObjectIdInfo
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectIdInfo"/> class.
		/// </summary>
		/// <param name="oid">The oid.</param>
		/// <param name="current">if set to <c>true</c> [current].</param>
		public ObjectIdInfo(string oid, bool current)
		{
			ObjectId  = oid;
			IsCurrent = current;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId { get; private set;  }

		/// <summary>
		/// Gets a value indicating whether this instance is current.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is current; otherwise, <c>false</c>.
		/// </value>
		public bool IsCurrent { get; private set; }
		#endregion
	}
	#endregion
}
