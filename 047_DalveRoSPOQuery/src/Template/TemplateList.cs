/*
 * A JSON-persisted list of templates with site-scoped views. Add skips a template that Matches an
 * existing one. Replace keeps entries that do not Select the site and appends the new ones in
 * their place. Shrink keeps a prefix.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Template;

namespace DalveRo.SPO.Query.Template
{
	internal sealed class TemplateList : ITemplateList
	{
		[JsonProperty("items")]
		private IList<ITemplate> fTemplates = new List<ITemplate>();

		public void Add(ITemplate tmpl)
		{
			var copy = fTemplates.FirstOrDefault
					(t => t.Match(tmpl));
			if (copy == null)
				fTemplates.Add(tmpl);
		}

		public void Add(IEnumerable<ITemplate> tmpls)
		{
			tmpls.ForEach(tmpl => Add(tmpl));
		}

		public void Replace
				(CmsSite site,
				 IEnumerable<ITemplate> tmpls)
		{
			var siteUrl = site.SiteUrl;
			// Local templates Select every site, so Replace drops them along with the site's
			// server templates.
			var tmp = fTemplates.Where(t => !t.Select(siteUrl));
			// ToArray materialises the kept entries before ReplaceRange changes the list being
			// filtered.
			var repl = tmp.ToArray().Concat(tmpls).ToArray();
			fTemplates.ReplaceRange(repl);
		}

		public IEnumerable<ITemplate> Select
				(CmsSite site)
		{
			var siteUrl = site.SiteUrl;
			return fTemplates.Where(t => t
					.Select(siteUrl)).ToArray();
		}

		public void Shrink(int itemsMax)
		{
			// Keeps the first itemsMax entries in their current order.
			var remain = fTemplates.Take(itemsMax).ToArray();
			fTemplates.ReplaceRange(remain);
		}
	}
}
