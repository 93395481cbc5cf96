/*
 * Keeps two work sets in step with the files the user chose for them, reacting to published
 * events. Each work set has a local JSON copy in the data directory. Saving writes the resolved
 * entries to that copy, then copies it over the work set's source file if that file exists.
 * Loading does the reverse: it copies the source file over the local copy, reads it, and publishes
 * one EntryLoaded per entry. Open, save-as and new first record the path in user data, so the
 * copying steps that follow see the new source path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Query.Depot;
using static DalveRo.Kit.Extensions.FileExtensions;
using static DalveRo.Kit.Extensions.StringExtensions;

namespace DalveRo.SPO.Query.Providers
{
    sealed class WorkSetProvider : ProviderBase
    {
        /// <summary>
        /// Each id selects its own set of user-data fields: SourcePath, SaveDir and RecentPaths, or
        /// the same fields ending in 2.
        /// </summary>
        const string WorkSetId = "workset_1";
        const string WorkSetId2 = "workset_2";

        readonly ISettings fSettings;
        readonly WorkSetInput fInput;

        readonly string fDatDir;
        readonly string fWorkSetsDir;

        public WorkSetProvider(IProviderServices services,
            ISettings settings,
            IUserData userdata,
            string datDir,
            string worksetsDir) : base(services)
        {
            fSettings = settings;
            fInput = userdata.WorkSetInput;

            fDatDir = datDir;
            fWorkSetsDir = worksetsDir;

            // Fills any empty save directory with worksetsDir before event handling starts.
            _Initialize();
            _Subscribe();
        }

        void _Subscribe()
        {
            PubSub.Subscribe<SaveWorkSet>(_Handle)
                .Subscribe<LoadWorkSet>(_Handle)
                .Subscribe<OpenWorkSet>(_Handle)
                .Subscribe<SaveWorkSetAs>(_Handle)
                .Subscribe<NewWorkSet>(_Handle)
                .Subscribe<FetchRecentWorkSets>(_Handle);
        }

        void _Handle(SaveWorkSet e)
        {
            var wsId = e.WorkSetId;
            // A null id list still writes the file, with an empty Entries array.
            var entryIds = e.EntryIds ?? Array.Empty<string>();
            // Ids that cannot be resolved to both a session and an item are dropped instead of
            // being saved as nulls.
            var items = entryIds.Select(_CreateEntryData).Where(item => item != null).ToArray();

            _Save(wsId, items);
        }

        void _Handle(LoadWorkSet e)
        {
            // Both work sets are loaded on each request, and their EntryLoaded events are told
            // apart by work set id.
            _Load(WorkSetId);
            _Load(WorkSetId2);
        }

        void _Handle(OpenWorkSet e)
        {
            // The source path is recorded first, so _LoadFrom copies the chosen file over the
            // local copy before it is read.
            _UpdateUserData(e.WorkSetId, e.FilePath);
            _Load(e.WorkSetId);
        }

        void _Handle(SaveWorkSetAs e)
        {
            _UpdateUserData(e.WorkSetId, e.FilePath);
            // Copies the existing local JSON to the chosen path and overwrites any file already
            // there.
            _SaveTo(e.WorkSetId, e.FilePath);
        }

        void _Handle(NewWorkSet e)
        {
            // With SourcePath cleared, later saves stay in the local copy only, and
            // FetchRecentWorkSets reports IsNew.
            _UpdateUserData(e.WorkSetId, null);
        }

        void _Handle(FetchRecentWorkSets e)
        {
            var wsId = e.WorkSetId;
            var paths = _RecentPaths(wsId);

            var msg = new RecentWorkSetsFetched(e, e.WorkSetId, paths)
            {
                IsNew = !_SourcePath(wsId).HasValue()
            };

            PubSub.Publish(msg);
        }

        object _CreateEntryData(string entryId)
        {
            if (entryId == null)
                return null;

            dynamic entry = Depot.FindEntryData(entryId);

            var session = entry?.Session;
            var item = Depot.Find(entry?.Id);

            // The Session and Data property names are the ones _Load(worksetId, entry) reads back
            // from the JSON.
            if (session != null && item != null)
                return new { Session = session, Data = Factory.CreateSessionData(item) };

            return null;
        }

        void _Save(string worksetId, IEnumerable<object> entries)
        {
            var fp = _FilePath(worksetId);
            // Writes to, for example, datDir/workset_1.json, replacing its previous contents.
            Json.Write(fp, new { Entries = entries });

            _SaveIfPersisted(worksetId);
        }

        void _SaveIfPersisted(string worksetId)
        {
            var sp = _SourcePath(worksetId);

            // Writes back only to a source file that still exists; a missing one is not recreated
            // here, only by save-as.
            if (sp.FileExists())
            {
                _SaveTo(worksetId, sp);
            }
        }

        void _SaveTo(string worksetId, string toPath)
        {
            File.Copy(_FilePath(worksetId), toPath, true);
        }

        void _Load(string worksetId)
        {
            // When a source file exists, it takes precedence and overwrites the local copy before
            // the content is read.
            _LoadFrom(worksetId);

            var fp = _FilePath(worksetId);

            if (fp.FileExists())
            {
                _LoadContent(worksetId, fp);
            }
        }

        void _LoadFrom(string worksetId)
        {
            var from = _SourcePath(worksetId);

            if (!from.FileExists())
                return;

            var to = _FilePath(worksetId);
            File.Copy(from, to, true);
        }

        void _LoadContent(string worksetId, string fp)
        {
            dynamic data = Json.Read(fp);

            // A file that reads as null publishes nothing; otherwise each element of Entries
            // becomes one EntryLoaded.
            if (data != null)
            {
                foreach (var entry in data.Entries)
                {
                    _Load(worksetId, entry);
                }
            }
        }

        void _Load(string worksetId, dynamic entry)
        {
            var session = Factory.CreateSession(entry.Session);

            // Every object rebuilt from a work set is marked as a draft.
            var cmsData = new CmsData
            {
                IsDraft = true
            };

            foreach (var item in entry.Data)
            {
                // Each value is stored in its string form, whatever JSON type it was read as.
                cmsData.Add(item.Name, item.Value.ToString());
            }

            var obj = new CmsObject(cmsData);

            PubSub.Publish(new EntryLoaded(worksetId, obj, session));
        }

        #region Non-Handlers

        void _Initialize()
        {
            if (!fInput.SaveDir.HasValue())
                fInput.SaveDir = fWorkSetsDir;

            if (!fInput.SaveDir2.HasValue())
                fInput.SaveDir2 = fWorkSetsDir;
        }

        void _UpdateUserData(string worksetId, string filepath)
        {
            var hasPath = filepath.HasValue();
            // For example, C:\ws\a.json becomes the save directory C:\ws.
            var saveDir = hasPath ? Path.GetDirectoryName(filepath) : null;

            switch (worksetId)
            {
                case WorkSetId:
                {
                    if (hasPath)
                    {
                        fInput.SourcePath = filepath;
                        fInput.SaveDir = saveDir;
                        fInput.RecentPaths = _UpdateRecentPaths(fInput.RecentPaths, filepath);
                    }
                    else
                    {
                        fInput.SourcePath = null;
                    }
                    break;
                }
                case WorkSetId2:
                {
                    if (hasPath)
                    {
                        fInput.SourcePath2 = filepath;
                        fInput.SaveDir2 = saveDir;
                        fInput.RecentPaths2 = _UpdateRecentPaths(fInput.RecentPaths2, filepath);
                    }
                    else
                    {
                        fInput.SourcePath2 = null;
                    }
                    break;
                }
            }
        }

        List<string> _UpdateRecentPaths(List<string> paths, string newPath)
        {
            // Inserts into the stored list itself, so the list must be non-null. Distinct keeps
            // the first occurrence, so a reopened path moves to the front. For example, [b, a]
            // plus a gives [a, b, a] and then [a, b], cut to WorkSetRecentPathsMax.
            paths.Insert(0, newPath);
            return paths.Distinct().Take(fSettings.WorkSetRecentPathsMax).ToList();
        }

        string _FilePath(string worksetId) => Path.Combine(fDatDir, worksetId + ".json");

        /// <summary>
        /// Any id other than WorkSetId maps to the second work set's fields.
        /// </summary>
        string _SourcePath(string worksetId) =>
            worksetId == WorkSetId ? fInput.SourcePath : fInput.SourcePath2;

        IEnumerable<string> _RecentPaths(string worksetId) =>
            worksetId == WorkSetId ? fInput.RecentPaths : fInput.RecentPaths2;

        #endregion
    }
}
