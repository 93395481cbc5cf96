/*
 * Message types for creating, opening, saving, purging and querying work sets and their entries,
 * plus two data holders. Most messages are built from an earlier message so Source points at it,
 * while a few take a plain string source and start a chain; EntryLoaded and LoadWorkSet take no
 * source at all. WorkSetData pairs entry ids with CMS objects by position, and WorkSetInput holds
 * JSON-mapped source paths, save folders and recent path lists for two work-set keys, with
 * Sanitize dropping any that no longer exist on disk.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.WorkSet
{
    public sealed class FetchRecentWorkSets : Message
    {
        /// <summary>
        /// Takes a string source, so this message starts a new chain with Source and OriginalSource
        /// both set to that string.
        /// </summary>
        public FetchRecentWorkSets(string src, string worksetId) : base(src) {
            WorkSetId = worksetId;
        }


        public string WorkSetId { get; }
    }


    public sealed class EntryAdded : Message
    {
        public EntryAdded(Message src) : base(src) {}
    }

    
    public sealed class EntryFetched : Message
    {
        /// <summary>
        /// Shorter overload: the entry id defaults to XMSPO.NewEntryId.
        /// </summary>
        public EntryFetched(Message src,
                            ICmsObject container, 
                            ISession session) : this(src, container, session, XMSPO.NewEntryId) {}

        public EntryFetched(Message src, 
                            ICmsObject container, 
                            ISession session, 
                            string entryId) : base(src) {
            Container = container;
            Session = session;
            EntryId = entryId;
        }


        public ICmsObject Container { get; }
        public ISession Session { get; }
        public string EntryId { get; }
    }

    public sealed class FetchEntry : Message
    {
        public FetchEntry(Message src, 
                          ISession session) : base(src) {
            Session = session;
        }


        public ISession Session { get; }
    }


    public sealed class NewWorkSet : Message
    {
        public NewWorkSet(Message src, string worksetId) : base(src) {
            WorkSetId = worksetId;
        }


        public string WorkSetId { get; }
    }


    public sealed class OpenWorkSet : Message
    {
        public OpenWorkSet(Message src,
                           string worksetId,
                           string filepath) : base(src) {
            WorkSetId = worksetId;
            FilePath = filepath;
        }


        public string WorkSetId { get; }

        public string FilePath { get; }

        /// <summary>
        /// Computed on each read; for C:\sets\a.ws it gives C:\sets, and a null FilePath gives
        /// null.
        /// </summary>
        public string FileDir => Path.GetDirectoryName(FilePath);
    }
    
    
    public sealed class PurgeWorkSet : Message
    {
        public PurgeWorkSet(Message src,
                            CmsSite site,
                            string worksetId) : base(src) {
            Site = site;
            WorkSetId = worksetId;
        }
        
        
        public CmsSite Site { get; }
        public string WorkSetId { get; }        
    }


    public sealed class QueryWorkSet : Message
    {
        public QueryWorkSet(Message src, string entryId) : base(src) {
            EntryIdHint = entryId;
        }


        public string EntryIdHint { get; }
    }


    public sealed class RecentWorkSetsFetched : Message
    {
        public RecentWorkSetsFetched(Message src, 
                                     string worksetId, 
                                     IEnumerable<string> paths) : base(src) {
            WorkSetId = worksetId;
            FilePaths = paths;
        }


        public string WorkSetId { get; }
        public IEnumerable<string> FilePaths { get; }

        /// <summary>
        /// Not set by the constructor, so it is false until a sender assigns it.
        /// </summary>
        public bool IsNew { get; set; }
    }


    public sealed class RequestNewWorkSet : Message
    {
        public RequestNewWorkSet(Message src,
                                 CmsSite site,
                                 string worksetId) : base(src) {
            Site = site;
            WorkSetId = worksetId;
        }
        
        
        public CmsSite Site { get; }
        public string WorkSetId { get; }
    }


    public sealed class RequestOpenWorkSet : Message
    {
        /// <summary>
        /// Used when no site is known: Site is null here, so handlers must cope with a missing
        /// site; FilePath can be filled in afterwards.
        /// </summary>
        public RequestOpenWorkSet(string src, string worksetId) : base(src) {
            Site = null;
            WorkSetId = worksetId;
        }

        public RequestOpenWorkSet(Message src,
                                  CmsSite site,
                                  string worksetId) : base(src) {
            Site = site;
            WorkSetId = worksetId;
        }
        
        
        public CmsSite Site { get; }
        public string WorkSetId { get; }

        public string FilePath { get; set; }
    }


    public sealed class RequestSaveWorkSetAs : Message
    {
        public RequestSaveWorkSetAs(Message src,
                                    CmsSite site,
                                    string worksetId) : base(src) {
            Site = site;
            WorkSetId = worksetId;
        }
        
        
        public CmsSite Site { get; }
        public string WorkSetId { get; }
    }


    public sealed class RootWebEntryLoaded : Message
    {
        public RootWebEntryLoaded(Message src,
                                  string worksetId,
                                  string entryId,
                                  ICmsObject root) : base(src) {
            WorkSetId = worksetId;
            EntryId = entryId;
            Root = root;
        }


        public string WorkSetId { get; }
        public string EntryId { get; }
        public ICmsObject Root { get; }
    }


    public sealed class LiftAsEntry : Message
    {
        /// <summary>
        /// Initialised per instance from XMSPO.NewEntryId and kept apart from EntryId, which comes
        /// from the caller.
        /// </summary>
        public string NewEntryId { get; } = XMSPO.NewEntryId;


        /// <summary>
        /// The two constructors differ only in whether Source comes from a string or from an
        /// earlier message.
        /// </summary>
        public LiftAsEntry(string src,
                           CmsId cid,
                           string entryId) : base(src) {
            ObjectId = cid;
            EntryId = entryId;
        }


        public LiftAsEntry(Message src, 
                           CmsId cid, 
                           string entryId) : base(src) {
            ObjectId = cid;
            EntryId = entryId;
        }        
        
        
        public CmsId ObjectId { get; }
        public string EntryId { get; }        
    }


    /// <summary>
    /// Declares no constructor, so the implicit one runs Message(): Id is set but Source and
    /// OriginalSource stay null, and LogData logs src as an empty string and o_src as null.
    /// </summary>
    public sealed class LoadWorkSet : Message
    {
        
    }


    public sealed class SaveWorkSet : Message
    {
        /// <summary>
        /// Keeps the caller's sequence as given; if it is a deferred LINQ query, each reader runs
        /// it again.
        /// </summary>
        public SaveWorkSet(Message src, 
                           string wid, 
                           IEnumerable<string> eids) : base(src) {
            WorkSetId = wid;
            EntryIds = eids;
        }


        public string WorkSetId { get; }
        public IEnumerable<string> EntryIds { get; }
    }


    public sealed class EntryLoaded : Message
    {
        /// <summary>
        /// Calls the parameterless base constructor, so Source and OriginalSource are null; EntryId
        /// is always XMSPO.NewEntryId, not taken from the caller.
        /// </summary>
        public EntryLoaded(string worksetId, 
                           ICmsObject container, 
                           ISession session) {
            WorkSetId = worksetId;
            EntryId = XMSPO.NewEntryId;
            Container = container;
            Session = session;
        }


        public string WorkSetId { get; }
        public string EntryId { get; } 
        public ICmsObject Container { get; }
        public ISession Session { get; }
    }


    public sealed class SaveWorkSetAs : Message
    {
        public SaveWorkSetAs(Message src, 
                             string worksetId, 
                             string filepath) : base(src) {
            WorkSetId = worksetId;
            FilePath = filepath;
        }


        public string WorkSetId { get; }
        public string FilePath { get; }
    }


    public sealed class SelectEntry : Message
    {
        public SelectEntry(Message src, 
                           string worksetId,
                           string entryId) : base(src) {
            WorkSetId = worksetId;
            EntryId = entryId;
        }
        

        public string WorkSetId { get; }
        public string EntryId { get; }


        /// <summary>
        /// Set after construction; defaults to false.
        /// </summary>
        public bool SiteOnly { get; set; }
    }


    public sealed class WorkSetData
    {
        public string Id { get; set; }
        public IEnumerable<string> EntryIds { get; set; }
        public IEnumerable<ICmsObject> Objects { get; set; }


        /// <summary>
        /// Pairs EntryIds and Objects by position and stops at the shorter one: ids a, b, c with
        /// objects o1, o2 give two items, (a, o1) and (b, o2). Each enumeration builds fresh
        /// ExpandoObjects with EntryId and Object members, and a null EntryIds or Objects throws
        /// ArgumentNullException as soon as the getter runs.
        /// </summary>
        public IEnumerable<Object> Items {
            get {
                return EntryIds.Zip(Objects, (eid, obj) => {
                    dynamic item = new ExpandoObject();
                    item.EntryId = eid;
                    item.Object = obj;
                    return item;
                });
            }
        }
    }


    public sealed class WorkSetFetched : Message
    {
        public WorkSetFetched(Message src, WorkSetData data) : base(src) {
            Data = data;
        }


        public WorkSetData Data { get; }
    }

    
    public sealed class WorkSetInput : DataBag<WorkSetInput>
    {
        /// <summary>
        /// Returns a new, empty instance on every read, so callers never share it.
        /// </summary>
        public static WorkSetInput Default => new WorkSetInput();


        [JsonProperty("workset_1.source_path")] 
        public string SourcePath { get; set; }


        [JsonProperty("workset_1.save_dir")]
        public string SaveDir { get; set; }


        [JsonProperty("workset_2.source.path")]
        public string SourcePath2 { get; set; }


        [JsonProperty("workset_2.save_dir")]
        public string SaveDir2 { get; set; }


        /// <summary>
        /// Nulls each single path whose file, or each save folder whose directory, the existence
        /// checks reject, then trims both recent lists the same way.
        /// </summary>
        public void Sanitize() {
            if (!SourcePath.FileExists())
                SourcePath = null;

            if (!SourcePath2.FileExists())
                SourcePath2 = null;            

            if (!SaveDir.FolderExists())
                SaveDir = null;

            if (!SaveDir2.FolderExists())
                SaveDir2 = null;

            _Sanitize(RecentPaths);
            _Sanitize(RecentPaths2);
        }


        /// <summary>
        /// ToList materializes the surviving paths, in their original order, before ReplaceRange
        /// touches the list, so the filter is not reading the list while it changes. A null list,
        /// possible since the setters are public, throws from Where.
        /// </summary>
        private void _Sanitize(List<string> paths) {
            var css = paths.Where(p => p.FileExists()).ToList();
            paths.ReplaceRange(css);
        }
        
        
        /// <summary>
        /// Initialised empty so the list is present for Sanitize when the JSON omits this key.
        /// </summary>
        [JsonProperty("workset_1.recent_paths")] 
        public List<string> RecentPaths { get; set; } = new List<string>();


        [JsonProperty("workset_2.recent_paths")]
        public List<string> RecentPaths2 { get; set; } = new List<string>();
    }


    public sealed class WorkSetLoaded : Message
    {
        /// <summary>
        /// Starts a chain from a string source and carries no data.
        /// </summary>
        public WorkSetLoaded(string src) : base(src) {}
    }
}
