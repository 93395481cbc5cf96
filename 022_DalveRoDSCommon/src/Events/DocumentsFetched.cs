using System.Collections.Generic;

using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region DocumentsFetched
	/// <summary>
	/// Fetched documents for the requested ids, plus those fetched for the previous ids.
	/// </summary>
	public sealed class DocumentsFetched
	{
		#region Public Properties
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger { get; set; }

		/// <summary>
		/// Gets or sets the ids.
		/// </summary>
		/// <value>
		/// The ids.
		/// </value>
		public IEnumerable<CmsId> Ids { get; set; }

		/// <summary>
		/// Gets or sets the prev ids.
		/// </summary>
		/// <value>
		/// The prev ids.
		/// </value>
		public IEnumerable<CmsId> PrevIds { get; set; }

		/// <summary>
		/// Gets or sets the documents.
		/// </summary>
		/// <value>
		/// The documents.
		/// </value>
		public IEnumerable<ICmsData> Documents { get; set; }

		/// <summary>
		/// Gets or sets the previous documents.
		/// </summary>
		/// <value>
		/// The previous documents.
		/// </value>
		public IEnumerable<ICmsData> PrevDocuments { get; set; }

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <value>
		/// The data.
		/// </value>
		public IEnumerable<ICmsData> Data
		{
			get
			{
				// Lazily yields current documents first, then previous ones; both lists must be
				// non-null when enumerated.
				foreach (var doc in Documents)
					yield return doc;

				foreach (var doc in PrevDocuments)
					yield return doc;
			}
		}
		#endregion
	}
	#endregion
}
