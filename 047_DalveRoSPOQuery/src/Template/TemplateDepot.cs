/*
 * Holds three template lists (recent, local, remote) and answers template messages over pub/sub.
 * Construction loads recent and remote from JSON files, scans the local template folders, and then
 * subscribes. Fetch returns each list filtered by site, Create builds templates from depot objects
 * that are documents, Save replaces one site's entries and writes both files, and a settings
 * change trims the recent list. Local templates are only read, never written.
 */
using System;
using System.IO;
using System.Linq;

using DalveRo.Kit.Events;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Query.Template
{
	internal sealed class TemplateDepot : ITemplateDepot, IDisposable
	{
		private IPubSub fPubSub;
		private IObjectDepot fDepot;
		private ISettings fSettings;
		private TemplatePaths fPaths;
		private ITemplateList fRecentTemplates = new TemplateList();
		private ITemplateList fLocalTemplates  = new TemplateList();
		private ITemplateList fRemoteTemplates = new TemplateList();

		public TemplateDepot
				(IPubSub pubsub,
				 IObjectDepot depot,
				 ISettings settings,
				 TemplatePaths paths)
		{
			fPubSub			= pubsub;
			fDepot			= depot;
			fSettings		= settings;
			fPaths			= paths;

			// Loading before subscribing means no handler sees the empty starting lists.
			_Load();
			_Subscribe();
		}

		public void Dispose()
		{
			fPubSub?.Purge();
			this.Nullify();
		}

		private void _Subscribe()
		{
			fPubSub.Subscribe
								<FetchTemplates>(_Handle)
							 .Subscribe
								<CreateTemplates>(_Handle)
							 .Subscribe
								<SaveTemplates>(_Handle)
							 .Subscribe
								<SettingsUpdated>(_Handle);
		}

		private void _Handle
				(FetchTemplates e)
		{
			var recent = fRecentTemplates.Select(e.Site);
			var local  = fLocalTemplates.Select(e.Site);
			var remote = fRemoteTemplates.Select(e.Site);
			fPubSub.Publish(new TemplatesFetched(e, e.Site, recent, local, remote));
		}

		private void _Handle
				(CreateTemplates e)
		{
			var site = e.Site.SiteUrl;
			var templs = from obj in fDepot.Find(e.Ids)
							 		 where obj.IsDocument
							 		 select new Template(site, obj);
			fPubSub.Publish(new TemplatesCreated(e, templs.ToArray()));
		}

		private void _Handle(SaveTemplates e)
		{
			_Update(e);
			_Save();
			// The update message carries only the remote templates the caller sent.
			fPubSub.Publish(new TemplatesUpdated(e, e.Site, e.RemoteTemplates));
		}

		private void _Handle(SettingsUpdated m)
		{
			// Keeps the first CreateRecentItemsMax entries and rewrites the recent file even when
			// nothing was removed.
			fRecentTemplates?.Shrink(fSettings.CreateRecentItemsMax);
			fPaths.RecentPath.Write(fRecentTemplates);
		}

		private void _Load()
		{
			var conv = new ITemplateConverter();
			// These reads replace the empty starting lists, and the converter is needed because
			// items are typed as ITemplate.
			fRecentTemplates = fPaths.RecentPath.Read<TemplateList>(conv);
			fRemoteTemplates = fPaths.RemotePath.Read<TemplateList>(conv);
			_LoadLocalTemplates();
		}

		private void _Save()
		{
			fPaths.RecentPath.Write(fRecentTemplates);
			fPaths.RemotePath.Write(fRemoteTemplates);
		}

		private void _LoadLocalTemplates()
		{
			// Subfolders with these names are skipped.
			var exclusions = new [] { "General", "Meeting", "DalveRo Project" };
			var dirs = Directory.EnumerateDirectories(fPaths.LocalDir);

			foreach (var dir in dirs)
			{
				// The subfolder name becomes the Group of every file inside it.
				var group = Path.GetFileName(dir);
				if (exclusions.Contains(group)) continue;

				var tmpls = from fp in Directory.EnumerateFiles(dir)
									  select new Template(fp){ Group = @group };
				// Add drops any file whose location already matches a loaded template.
				fLocalTemplates.Add(tmpls.ToArray());
			}
		}

		private void _Update
				(SaveTemplates e)
		{
			var site = e.Site;
			var recent = e.RecentTemplates;
			var remote = e.RemoteTemplates;

			if (recent != null)
				fRecentTemplates.Replace
					(site, recent.Take(fSettings.CreateRecentItemsMax));

			if (remote != null)
				fRemoteTemplates.Replace
					(site, remote);
		}
	}
}
