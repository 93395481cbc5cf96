using System.Collections.Generic;

using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region ActionsFetched
	/// <summary>
	/// Reports the actions available for the given ids and base type; IsBusy marks a fetch still in
	/// progress.
	/// </summary>
	public sealed class ActionsFetched
	{
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the i ds.
		/// </summary>
		/// <value>
		/// The i ds.
		/// </value>
		public IEnumerable<CmsId> Ids { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is busy.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is busy; otherwise, <c>false</c>.
		/// </value>
		public bool IsBusy { get; set; }

		/// <summary>
		/// Gets or sets the type of the base.
		/// </summary>
		/// <value>
		/// The type of the base.
		/// </value>
		public CmsType BaseType { get; set; }

		/// <summary>
		/// Gets or sets the actions.
		/// </summary>
		/// <value>
		/// The actions.
		/// </value>
		public IEnumerable<string> Actions { get; set; }
	}
	#endregion
}
