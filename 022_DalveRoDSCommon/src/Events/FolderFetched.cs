/*
 * Event carrying a fetched folder together with its child folders and child documents, plus the
 * folder's id and the trigger.
 */
using System.Collections.Generic;

using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	#region FolderFetched
	public sealed class FolderFetched
	{
		#region Public Properties
		public string Trigger { get; set; }

		public CmsId FolderId { get; set; }

		public ICmsData Folder { get; set; }

		public IEnumerable<ICmsData> ChildFolders { get; set; }

		public IEnumerable<ICmsData> ChildDocuments { get; set; }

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
				// Data is a lazy iterator that yields Folder first, then ChildFolders, then
				// ChildDocuments on each enumeration; a null Folder is yielded as a null item, and
				// a null child collection throws only when enumeration reaches it.
				yield return Folder;

				foreach (var folder in ChildFolders)
					yield return folder;

				foreach (var doc in ChildDocuments)
					yield return doc;
			}
		}
		#endregion
	}
	#endregion
}
