using System.Collections.Generic;

using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Events
{
	#region CheckoutDone
	/// <summary>
	/// Pending event for a finished checkout with the documents and their local paths.
	/// </summary>
	public sealed class CheckoutDone : PendingEvent
	{
		/// <summary>
		/// Gets or sets the docs.
		/// </summary>
		/// <value>
		/// The docs.
		/// </value>
		public IEnumerable<DfDoc> Docs { get; set; }
	}
	#endregion
}
