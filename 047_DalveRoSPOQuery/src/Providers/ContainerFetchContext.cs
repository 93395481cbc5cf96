using DalveRo.SPO.Domain.Cms;
using Client = Microsoft.SharePoint.Client;
using System.Collections.Generic;

namespace DalveRo.SPO.Query.Providers {
	// context for communication between worker thread(s) and an publisher
	internal sealed class ContainerFetchContext: FetchContext {

		// Work Item (context created by publisher)
		public CmsId 			ObjectId { get; set; }		
		/// <summary>
		/// Set by the publisher before the worker starts.
		/// </summary>
		public CmsUser 			User { get; set; } 
		public string 			ListId { get; set; }
		public string 			FolderUrl { get; set; }
		public string			SiteUrl { get; set; }

		// Work Result
		public ICmsData 		ListData { get; set; }	
		/// <summary>
		/// Filled by the worker; readers on other threads may see it before the whole fetch is
		/// done.
		/// </summary>
		public ICmsData 		ContainerData { get; set; }
		public IEnumerable<ICmsData>  
								ItemsData { get; set; }

		/// <summary>
		/// Creates the list on first call, then appends; if ItemsData was assigned something other
		/// than a List, the cast yields null and AddRange throws.
		/// </summary>
		public void Add(IEnumerable<ICmsData> data) {
			ItemsData = ItemsData ?? new List<ICmsData>();
			(ItemsData as List<ICmsData>).AddRange(data);
		}
	}
}
