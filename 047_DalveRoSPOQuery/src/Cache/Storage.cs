/*
 * Keeps an in-memory list of CacheLine entries, serialized as "items", and finds them by guid id,
 * local file path or URL. Every lookup scans the list and takes the first match. Every removal by
 * predicate goes through _Remove, which swaps in a new list and then purges the removed lines. The
 * stamped Cleanup ties two storages together: for each line in an edit storage, it deletes this
 * storage's newest file with that same stamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using JetBrains.Annotations;

using Newtonsoft.Json;

using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;

namespace DalveRo.SPO.Query.Cache
{
sealed class Storage
{
	/// <summary>
	/// Replaces the list with a new one holding only the lines whose own Cleanup returns true.
	/// </summary>
	public void Cleanup()
		=> fLines = fLines.Where(line => line.Cleanup()).ToList();

	/// <summary>
	/// Only the file with the highest VStamp is touched, and only when its stamp equals vstamp. For
	/// example, with stamps 3 and 5, a vstamp of 5 deletes the 5 file and a vstamp of 3 does
	/// nothing. Max on an empty list yields null, so empty or null file lists change nothing.
	/// </summary>
	public void Cleanup([NotNull] string uid, int vstamp)
	{
		var line = _Find(uid);
		if (line == null)
			return;

		var files = line.Files;
		var last = files?.Max();
		if (last?.VStamp == vstamp)
		{
			last.Delete();
			files.Remove(last);
			if (line.Cleanup())
				fLines.Remove(line);
		}
	}

	/// <summary>
	/// For each line in editCache, runs the stamped cleanup here using that line's id and stamp.
	/// </summary>
	public void Cleanup(Storage editCache)
		=> editCache.fLines.ForEach(line => Cleanup(line.UniqueId, line.VStamp));

	/// <summary>
	/// Returns true when no line had this id, which means newLine was added rather than swapped in.
	/// </summary>
	public bool AddOrReplace([NotNull] CacheLine newLine)
	{
		var line = _Find(newLine.UniqueId);
		fLines.AddOrReplace(line, newLine);

		return line == null;
	}

	/// <summary>
	/// An existing line keeps its identity and only gains newLine's file through AddFile; returns
	/// true only when newLine was appended.
	/// </summary>
	public bool AddOrUpdate([NotNull] CacheLine newLine)
	{
		var line = _Find(newLine.UniqueId);
		if (line == null)
			fLines.Add(newLine);
		else
			line.AddFile(newLine);

		return line == null;
	}

	public void Update([NotNull] [ItemCanBeNull] IEnumerable<ICmsData> data)
		=> data.ForEach(Update);

	public void Update([NotNull] ICmsData data)
		=> _Find(data.UniqueId)?.Update(data);

	public void Rebase([NotNull] string oldRelUrl, [NotNull] string newRelUrl, [NotNull] CmsSite site)
		=> _From(site).ForEach(line => line.UpdateServerRelativeUrl(oldRelUrl, newRelUrl));

	public bool HasContent([NotNull] string uid)
		=> _Find(uid) != null;

	/// <summary>
	/// File.Exists returns false for a null path, so an unknown id and a missing file both give
	/// null.
	/// </summary>
	[CanBeNull]
	public string FilePath([NotNull] string uid)
		=> File.Exists(_Find(uid)?.FilePath) ? _Find(uid)?.FilePath : null;

	/// <summary>
	/// -1 stands for an unknown id.
	/// </summary>
	public int VStamp([NotNull] string uid)
		=> _Find(uid)?.VStamp ?? -1;

	[CanBeNull]
	public string UniqueId([NotNull] string fp)
		=> _FindByPath(fp)?.UniqueId;

	[CanBeNull]
	public CacheLine Find([NotNull] string uid)
		=> _Find(uid);

	[CanBeNull]
	public CacheLine FindByUrl([NotNull] string url)
		=> _FindByUrl(url);

	[NotNull]
	[ItemNotNull]
	public IEnumerable<ICacheItem> Items([NotNull] CmsSite site, [NotNull] CmsUser user)
		=> fLines.Where(line => line.From(site.SiteUrl)).ToArray().Select
				 (line => new CacheItem(line.Object, line.FilePath));

	[NotNull]
	[ItemNotNull]
	public IEnumerable<CacheLine> Remove([NotNull] string uid)
		=> _Remove(line => line.UniqueId.MatchGuid(uid));

	[NotNull]
	[ItemNotNull]
	public IEnumerable<CacheLine> Remove([NotNull] ICmsObject cmsObj, [NotNull] string siteUrl)
	{
		if (cmsObj.IsDocument)
			return Remove(cmsObj.ChronicleId);

		var relUrl = cmsObj.ServerRelativeUrl.EnsureEndSlash();

		return _Remove(line => line.IsDescendantOf(relUrl, siteUrl));
	}

	[ItemNotNull]
	public IEnumerable<CacheLine> RemoveByPath([NotNull] string filepath)
		=> _Remove(line => line.FilePath.MatchPath(filepath));

	[NotNull]
	[ItemNotNull]
	public IEnumerable<CacheLine> RemoveByUrl([NotNull] CmsSite site, [NotNull] string url)
		=> _Remove(line => line.From(site.SiteUrl) && line.HasUrl(url));

	/// <summary>
	/// Unlike Remove(uid), this drops only the first match and does not call Purge; an unknown id
	/// leaves the list unchanged.
	/// </summary>
	public void RemoveEntry([NotNull] string uid)
	{
		var line = _Find(uid);

		fLines.Remove(line);
	}

	[CanBeNull]
	public ICmsObject Object([NotNull] string uid)
		=> _Find(uid)?.Object;

	[CanBeNull]
	private CacheLine _Find([NotNull] string uid)
		=> fLines.FirstOrDefault(line => line.UniqueId.MatchGuid(uid));

	[CanBeNull]
	private CacheLine _FindByPath([NotNull] string fp)
		=> fLines.FirstOrDefault(line => fp.MatchPath(line.FilePath));

	[CanBeNull]
	private CacheLine _FindByUrl([NotNull] string url)
	{
		// The query string and fragment are stripped, so a URL with "?x=1" or "#top" finds the
		// same line as the bare URL.
		var cleanUrl = url.RemoveQueryStringAndFragment();

		return fLines.FirstOrDefault(line => line.Url.MatchPath(cleanUrl));
	}

	[NotNull]
	[ItemNotNull]
	private IEnumerable<CacheLine> _Remove([NotNull] Predicate<CacheLine> remove)
	{
		var lines = new List<CacheLine>();
		var removed = new List<CacheLine>();

		foreach (var line in fLines)
			if (remove(line))
				removed.Add(line);
			else
				lines.Add(line);

		if (lines.Count < fLines.Count)
			fLines = lines;

		removed.ForEach(line => line.Purge());

		return removed;
	}

	[NotNull]
	[ItemNotNull]
	private IEnumerable<CacheLine> _From([NotNull] CmsSite site)
	{
		var siteUrl = site.SiteUrl;

		// The snapshot lets callers such as Rebase change lines without iterating the live list.
		return fLines.Where(line => line.From(siteUrl)).ToArray();
	}

	/// <summary>
	/// Holds the serialized entries; there is no index, so every lookup is linear in the list's
	/// size.
	/// </summary>
	[JsonProperty("items")]
	[NotNull]
	[ItemNotNull]
	private IList<CacheLine> fLines = new List<CacheLine>();
}
}
