using System.Collections.Generic;
using System.Linq;

using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Events
{
	#region DfDocFetched
	/// <summary>
	/// Documents fetched to local files.
	/// </summary>
	public sealed class DfDocFetched
	{
		/// <summary>
		/// Gets or sets the docs.
		/// </summary>
		/// <value>
		/// The docs.
		/// </value>
		public IEnumerable<DfDoc> Docs { get; set; }

		public IEnumerable<string> Paths
		{
			get
			{
				// Copied to an array so the paths stay fixed while the caller enumerates; a null
				// Docs throws.
				return Docs.Select(doc => doc.FilePath).ToArray();
			}
		}
	}
	#endregion
}
