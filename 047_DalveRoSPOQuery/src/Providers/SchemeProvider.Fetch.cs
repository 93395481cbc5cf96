using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Query.Scheme;

namespace DalveRo.SPO.Query.Providers
{
	/// <summary>
	/// The server reads of the scheme provider; the schemas are written where the scheme depot
	/// looks for them, one file per web or list named after its title and id.
	/// </summary>
	partial class SchemeProvider
	{
		/// <summary>
		/// The web and the webs above it, each once a run.
		/// </summary>
		private void _FetchWebSchema(string siteUrl, string webId, ClientContext ctx)
		{
			var web = ctx.Site.OpenWebById(new Guid(webId));
			while (web != null && !fFetchedWebs.Contains(web.Id.ToString()))
			{
				ctx.Load(web, w => w.Id, w => w.Title, w => w.ServerRelativeUrl, w => w.ParentWeb.Id);
				ctx.ExecuteQuery();

				var parent = web.ParentWeb;
				var parentId = parent.ServerObjectIsNull == false ? parent.Id.ToString() : null;
				fFetchedWebs.Add(web.Id.ToString());

				// The client reads no site columns of a web here (the SharePoint stand-in keeps
				// fields per list), so a web's file carries its place in the web tree only.
				var id = new WebId(web.Title, web.Id, web.ServerRelativeUrl, parentId);
				_Write(fPaths.CmsWebFieldsDir, id.FileName, new WebFields(siteUrl, id, Array.Empty<Scheme.Field>()));

				web = parentId == null ? null : parent;
			}
		}

		/// <summary>
		/// The list's fields, content types and views.
		/// </summary>
		private void _FetchListSchema(string siteUrl, ListId listId, ClientContext ctx)
		{
			var list = ctx.Web.Lists.GetById(new Guid(listId.Id));
			ctx.Load(list, l => l.Fields, l => l.ContentTypes, l => l.Views);
			ctx.ExecuteQuery();

			var fields = list.Fields.AsEnumerable().Select(f => Factory.Create(f)).ToArray();
			var cts = list.ContentTypes.AsEnumerable().Select(ct => Factory.Create(ct)).ToArray();
			var views = list.Views.AsEnumerable().Select(v => Factory.Create(v)).ToArray();

			_Write(fPaths.CmsListFieldsDir, listId.FileName, new ListFields(siteUrl, listId, fields));
			_Write(fPaths.CmsListCtsDir, listId.FileName, new ListContentTypes(siteUrl, listId, cts));
			_Write(fPaths.CmsListViewsDir, listId.FileName, new ListViews(siteUrl, listId, views));
		}

		private void _FetchContentTypes(Guid listId, ISession session, ref IEnumerable<IContentType> cts)
		{
			using (var ctx = Sp.CreateContext(session))
			{
				var list = ctx.Web.Lists.GetById(listId);
				ctx.Load(list, l => l.ContentTypes);
				ctx.ExecuteQuery();

				cts = list.ContentTypes.AsEnumerable().Select(ct => Factory.Create(ct)).ToArray();
			}
		}

		private void _Write(string dir, string fileName, object scheme)
		{
			var error = Path.Combine(dir, fileName).Write(scheme);
			if (error != null)
				Logger.Error(error);
		}
	}
}
