using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
	#region ViewDocPackage
	/// <summary>
	/// Snapshot of an object taken when a document view is requested; the identity fields are fixed
	/// at construction.
	/// </summary>
	public sealed class ViewDocPackage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewDocPackage"/> class.
		/// </summary>
		/// <param name="obj">The object.</param>
		public ViewDocPackage(ICmsObject obj)
		{
			// Dereferences obj and obj.Id without checks, so a null object or id throws here.
			ObjectId   = obj.Id.ObjectId;
			// The stamp is kept as text, so it is compared as a string rather than numerically.
			VStamp     = obj.Id.VStamp.ToString();
			Name       = obj.Name;
			IsCurrent  = obj.IsCurrent;
		}

		/// <summary>
		/// Gets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId { get; private set; }

		/// <summary>
		/// Gets the v stamp.
		/// </summary>
		/// <value>
		/// The v stamp.
		/// </value>
		public string VStamp { get; private set; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is current.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is current; otherwise, <c>false</c>.
		/// </value>
		public bool IsCurrent { get; private set; }

		/// <summary>
		/// Gets or sets the file path.
		/// </summary>
		/// <value>
		/// The file path.
		/// </value>
		public string FilePath { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [with dependents].
		/// </summary>
		/// <value>
		///   <c>true</c> if [with dependents]; otherwise, <c>false</c>.
		/// </value>
		public bool WithDependents { get; set; }
	}
	#endregion
}
