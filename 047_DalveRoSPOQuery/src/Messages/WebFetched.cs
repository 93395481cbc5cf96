/*
 * Message describing a fetched web, either alone or with its site, subwebs, lists and folders from
 * a fetch context; ChildrenFetched tells the two forms apart, and each records the web name, plus
 * elapsed time for the context form, in its log data.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Providers;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class WebFetched : Message
	{
		/// <summary>
		/// Only the web itself is set here, so ChildrenFetched stays false and the other
		/// collections stay null.
		/// </summary>
		public WebFetched(Message src, ICmsData webData) : base(src)
		{
			_Log(webData);
			WebData = webData;
		}

		public WebFetched(Message src, WebFetchContext ctx) : base(src)
		{
			_Log(ctx);
			ChildrenFetched = true;
			SiteData = ctx.SiteData;
			WebData = ctx.WebData;
			WebsData = ctx.WebsData;
			ListsData = ctx.ListsData;
			FoldersData = ctx.FoldersData;
		}

		public bool ChildrenFetched { get; }
		public ICmsData SiteData { get; }
		public ICmsData WebData { get; }
		public IEnumerable<ICmsData> WebsData { get; }
		public IEnumerable<ICmsData> ListsData { get; }
		public IEnumerable<ICmsData> FoldersData { get; }
		public CmsId ContainerId => WebData.Id;

		/// <summary>
		/// Order is the web, then subwebs, lists and folders, with null collections skipped.
		/// </summary>
		public IEnumerable<ICmsData> Data
		{
			get
			{
				yield return WebData;

				foreach (var item in WebsData ?? CmsData.Empty)
					yield return item;

				foreach (var item in ListsData ?? CmsData.Empty)
					yield return item;

				foreach (var item in FoldersData ?? CmsData.Empty)
					yield return item;
			}
		}

		private void _Log(ICmsData web)
		{
			LogData.web = web.Name;
		}

		private void _Log(WebFetchContext ctx)
		{
			LogData.web = ctx.WebData.Name;
			LogData.time = ctx.HowLong;
		}
	}
}
