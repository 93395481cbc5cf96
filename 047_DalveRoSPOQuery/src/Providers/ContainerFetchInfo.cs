using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.Kit.Extensions;
using System.Collections.Generic;

namespace DalveRo.SPO.Query.Providers {
	internal sealed class ContainerFetchInfo {
		
		// ctor: create info that relates to a FetchObject (a client fetch request)
		public ContainerFetchInfo(IObjectDepot depot, FetchObject e) {
			// Container and Children come from the local depot, not the server.
			Container = depot.Find(e.ObjectId);
			Children = depot.FindChildren(e.ObjectId);
			// Fetch from the server when forced, or when children are null or empty; a null
			// Children makes the comparison true.
			FromServer = ((e.Forced) || Children?.IsEmpty() != false); // must be a Folder || Library
			var session = depot.FindSession(e.EntryId);
			// Session stays null when no session is found for the entry.
			Session = session?.Create(Container);
		}

		// ctor: create info that relates to something that went wrong
		public ContainerFetchInfo(string err) {
			// Only Error is set; Container, Children and Session stay null and FromServer false.
			Error = err;
		}

		public ICmsObject Container { get; }

		public IEnumerable<ICmsObject> Children { get; }

		public bool FromServer { get; }

		public ISession Session { get; } 

		public string Error { get; }

		public bool HasError => Error.HasValue();
	}
}
