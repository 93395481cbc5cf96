using System.Windows.Controls;

using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
	#region SavedSearchPackage
	/// <summary>
	/// Message carrying a saved search together with the trigger string that identifies who asked
	/// for it.
	/// </summary>
	public sealed class SavedSearchPackage
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the saved search.
		/// </summary>
		/// <value>
		/// The saved search.
		/// </value>
		public IDfSearch SavedSearch { get; set; }
	}
	#endregion
}
