/*
 * A template is either a local file (FilePath) or a document on a server site (SiteUrl set), and
 * FromServer depends only on SiteUrl having a value. Each kind has its own constructor. Stored
 * properties carry JSON names, and derived ones are ignored when persisting. Match compares server
 * templates by unique id and local ones by location, and never matches across the two kinds.
 */
using System.IO;
using Newtonsoft.Json;

using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Query.Depot;

namespace DalveRo.SPO.Query.Template
{
	internal sealed class Template : ITemplate
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("group")]
		public string Group { get; set; }

		[JsonIgnore]
		public string Location
		{
			// Prefers the local file path and falls back to the server-relative URL.
			get { return FilePath ?? ServerRelativeUrl; }
		}

		[JsonProperty("filepath")]
		public string FilePath { get; set; }

		[JsonProperty("uid")]
		public string UniqueId { get; set; }

		[JsonProperty("site")]
		public string SiteUrl { get; set; }

		[JsonProperty("web")]
		public string WebId { get; set; }

		[JsonProperty("web_url")]
		public string WebRelativeUrl { get; set; }

		[JsonProperty("list")]
		public string ListId { get; set; }

		[JsonProperty("file")]
		public string ServerRelativeUrl { get; set; }

		[JsonIgnore]
		public bool FromServer
		{
			get { return SiteUrl.HasValue(); }
		}

		[JsonIgnore]
		public ICmsObject Object
		{
			get
			{
				// Rebuilds a minimal CmsObject from the stored fields, using the same keys the
				// server constructor reads from the object.
				if (!FromServer) return null;

				var data = new CmsData();

				data.Add("UniqueId", UniqueId);
				data.Add("FileLeafRef", Name);
				data.Add("FileRef", ServerRelativeUrl);
				data.Add("ListId", ListId);
				data.Add("ParentWeb.Id", WebId);
				data.Add("ParentWebUrl", WebRelativeUrl);

				return new CmsObject(data);
			}
		}

		[JsonIgnore]
		public string Format
		{
			// Uses the server URL first, so a server template takes its extension from its file
			// URL.
			get { return (ServerRelativeUrl ?? FilePath).GetSimpleExtension(); }
		}

		public Template()
		{}

		public Template
				(string siteUrl,
				 ICmsObject obj)
		{
			// The object's ChronicleId is kept as the template's UniqueId.
			UniqueId = obj.ChronicleId;
			Name		 = obj.Name;
			SiteUrl	 = siteUrl;
			WebId		 = obj["ParentWeb.Id"];
			WebRelativeUrl = obj["ParentWebUrl"];
			ListId	 = obj["ListId"];
			ServerRelativeUrl = obj["FileRef"];
		}

		public Template
				(string filepath)
		{
			FilePath = filepath;
			// Name includes the extension, e.g. "C:\t\Report.docx" gives "Report.docx".
			Name		 = Path.GetFileName(filepath);
		}

		public bool Match(ITemplate tmpl)
		{
			if (tmpl == null) return false;

			// If one template is local and the other is from a server, the result is false.
			return FromServer && tmpl.FromServer
				? UniqueId.MatchGuid(tmpl.UniqueId)
				: !FromServer && !tmpl.FromServer && Location.MatchPath(tmpl.Location);
		}

		public bool Select(string siteUrl)
		{
			// Local templates are selected for every site, and server ones only for their own
			// site.
			return !FromServer || SiteUrl.MatchUrl(siteUrl);
		}

		/// <summary>
		/// Copies Group too, which neither constructor sets.
		/// </summary>
		public ITemplate Clone()
		{
			return new Template
			{
				UniqueId = UniqueId,
				Name		 = Name,
				Group		 = Group,
				SiteUrl	 = SiteUrl,
				WebId		 = WebId,
				WebRelativeUrl = WebRelativeUrl,
				ListId	 = ListId,
				ServerRelativeUrl = ServerRelativeUrl,
				FilePath = FilePath
			};
		}
	}
}
