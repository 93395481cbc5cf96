using System.Linq;
using System.Collections.Generic;

using DalveRo.DS.Common.Models;

using DalveRo.Kit.Models;

namespace DalveRo.DS.Common.Events
{
	#region ExportDone
	/// <summary>
	/// Pending export event collecting pairs of new object id and exported file path.
	/// </summary>
	public sealed class ExportDone : PendingEvent
	{
		/// <summary>
		/// Gets the results.
		/// </summary>
		/// <value>
		/// The results.
		/// </value>
		public IList<NamedValue> Results { get; private set; }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <value>
		/// The result.
		/// </value>
		public NamedValue Result
		{
			get
			{
				var results = Results;
				// The first result stands for the whole export; null until Add is called.
				return results == null ? null : results.FirstOrDefault();
			}
		}

		/// <summary>
		/// Adds the specified oid.
		/// </summary>
		/// <param name="oid">The oid.</param>
		/// <param name="fp">The fp.</param>
		public void Add(string oid, string fp)
		{
			// The list is created on first Add, so results stay null for an export that added
			// nothing.
			Results = Results ?? new List<NamedValue>();
			Results.Add(new NamedValue(oid, fp));
		}

		#region Properties
		/// <summary>
		/// Gets the new object identifier.
		/// </summary>
		/// <value>
		/// The new object identifier.
		/// </value>
		public string NewObjectId
		{
			get
			{
				var result = Result;
				// An empty string, never null, when no result was recorded.
				return result?.Name ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <value>
		/// The file path.
		/// </value>
		public string FilePath
		{
			get
			{
				var result = Result;
				return result?.Value ?? string.Empty;
			}
		}
		#endregion
	}
	#endregion
}
