using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Models
{
	#region CurrentInfo
	/// <summary>
	/// Pairs an object with its current version id and stamp for caching.
	/// </summary>
	public sealed class CurrentInfo
	{
		#region Constructors
		public CurrentInfo(string currId, string currStamp)
		{
			CurrentId    = currId;
			CurrentStamp = currStamp;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId { get; set; }

		/// <summary>
		/// Gets the current identifier.
		/// </summary>
		/// <value>
		/// The current identifier.
		/// </value>
		public string CurrentId { get; private set; }

		/// <summary>
		/// Gets the current stamp.
		/// </summary>
		/// <value>
		/// The current stamp.
		/// </value>
		public string CurrentStamp { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is cachable.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is cachable; otherwise, <c>false</c>.
		/// </value>
		public bool Cachable
		{
			get
			{
				// Both the object id, set after construction, and the current id must be present
				// before an entry is cached.
				return ObjectId.HasValue() && CurrentId.HasValue();
			}
		}
		#endregion
	}
	#endregion
}
