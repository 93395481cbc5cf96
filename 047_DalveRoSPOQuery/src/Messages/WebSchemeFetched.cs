/*
 * Message returning the webs of a site scheme, with the site URL wrapped in a CmsSite.
 */
using System.Collections.Generic;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Query.Scheme;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class WebSchemeFetched : Message
	{
		/// <summary>
		/// Site is built here from the URL, so it is never null, while Webs is stored as given.
		/// </summary>
		public WebSchemeFetched(Message src, string siteUrl, IEnumerable<WebItem> webs) : base(src)
		{
			Site = new CmsSite(siteUrl);
			Webs = webs;
		}

		public CmsSite Site { get; }
		public IEnumerable<WebItem> Webs { get; }
	}
}
