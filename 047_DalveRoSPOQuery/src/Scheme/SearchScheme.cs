/*
 * Keeps, per site, the list of web server-relative URLs in a JSON file and uses it to map any URL
 * to the deepest web containing it. WebSchemes loads the file, re-sorts each scheme, replaces or
 * adds a site's web list, saves after every update and answers lookups. WebScheme keeps its webs
 * sorted deepest first, so the first prefix match is the most specific web. WebFields and WebId
 * describe a web's fields and identity for serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Scheme
{
	internal sealed class WebFields
	{
		public WebFields()
		{

		}
		public WebFields(string siteUrl, WebId id, IEnumerable<Field> fields)
		{
			SiteUrl = siteUrl;
			Id = id;
			Fields = fields;
		}

		[JsonProperty]
		public string SiteUrl { get; private set; }

		[JsonProperty]
		public WebId Id { get; private set; }

		[JsonProperty]
		public IEnumerable<Field> Fields { get; private set; }

		[JsonIgnore]
		public Domain.Metadata.IField this[string internalName] => Fields.FirstOrDefault(f => f.InternalName == internalName);
	}

	internal sealed class WebId
	{
		public WebId(string title, Guid id, string webUrl, string parentId)
		{
			Title = title;
			Id = id.ToString();
			ServerRelatvieUrl = webUrl;
			ParentId = parentId;
		}

		[JsonProperty]
		public string Title { get; }
		[JsonProperty]
		public string Id { get; }
		[JsonProperty]
		public string ServerRelatvieUrl { get; private set; }
		[JsonProperty]
		public string ParentId { get; }

		/// <summary>
		/// Joins the title and the id, a Guid string, into one JSON file name.
		/// </summary>
		[JsonIgnore]
		public string FileName => Title + "-" + Id + ".json";
		[JsonIgnore]
		public bool IsRoot => !ParentId.HasValue();
	}

	internal sealed class WebItem
	{
		public WebItem(Guid id, string relUrl, bool recyclable)
		{
			Id = id.ToString();
			// The trailing slash keeps prefix matching from confusing sibling webs: "/a/" does not
			// prefix "/ab/x".
			ServerRelativeUrl = relUrl.EnsureEndSlash();
			RecycleBinEnabled = recyclable;
		}

		[JsonProperty]
		public string Id { get; private set; }
		[JsonProperty]
		public string ServerRelativeUrl { get; private set; }
		[JsonProperty]
		public bool RecycleBinEnabled { get; private set; }
	}

	internal sealed class WebScheme
	{
		public WebScheme(){ }
		public WebScheme(CmsSite site, IEnumerable<WebItem> webs) : this(site.SiteUrlNoScheme, webs)
		{
		}
		public WebScheme(string key, IEnumerable<WebItem> webs)
		{
			Key = key;
			Webs = webs;

			Initialize();
		}

		[JsonProperty]
		public string Key { get; private set; }

		[JsonProperty]
		public IEnumerable<WebItem> Webs { get; private set; }

		[JsonIgnore]
		public IEnumerable<string> RelativeWebUrls => Webs.Select(web => web.ServerRelativeUrl);

		public bool Update(CmsSite site, IEnumerable<WebItem> webs)
		{
			// Only a scheme whose key matches the site's scheme-less URL takes the new list,
			// replacing the old one whole.
			if (Key.MatchPath(site.SiteUrlNoScheme))
			{
				Webs = webs;

				Initialize();
				return true;
			}
			return false;
		}

		public void Initialize()
		{
			// Deeper URLs come first: "/sites/a/b/" (4 slashes) sorts before "/sites/a/" (3) and
			// before "/" (1).
			Webs = Webs.OrderByDescending(web => web.ServerRelativeUrl.Count(s => s == '/')).ToArray();
		}

		public string FindRelativeWebUrl(string url)
		{
			// The URL must be absolute, otherwise the Uri constructor throws.
			var path = new Uri(url).AbsolutePath;
			foreach (var relUrl in RelativeWebUrls)
				if (path.StartsWith(relUrl)) return relUrl == "/" ? relUrl : relUrl.EnsureNoEndSlash();
			return string.Empty;
		}
	}

	internal sealed class WebSchemes
	{
		public void Load(string filepath)
		{
			fFilePath = filepath;
			// A missing file leaves the list empty, but the path is still kept for Save.
			if (File.Exists(filepath))
			{
				fSchemes = Json.Read<List<WebScheme>>(filepath);
				// Deserialization uses the parameterless constructor, which does not sort, so each
				// scheme is sorted here.
				fSchemes.ForEach(scheme => scheme.Initialize());
				
			}
		}
		public void Save()
		{
			Json.Write(fFilePath, fSchemes);
		}
		public void Update(CmsSite site, IEnumerable<WebItem> webs)
		{
			bool updated = false;
			// Every matching scheme is updated; a new scheme is added only when none matched, and
			// the file is rewritten either way.
			foreach (var scheme in fSchemes)
				updated |= scheme.Update(site, webs);

			if (!updated)
				fSchemes.Add(new WebScheme(site, webs));

			Save();
		}
		/// <summary>
		/// Uses the first scheme whose key equals the site's scheme-less URL, and returns an empty
		/// string when none does.
		/// </summary>
		public string FindRelativeWebUrl(string url, CmsSite site) => fSchemes.FirstOrDefault(item => item.Key == site.SiteUrlNoScheme)?.FindRelativeWebUrl(url) ?? string.Empty;

		private IList<WebScheme> fSchemes = new List<WebScheme>();
		private string fFilePath;
	}
}
