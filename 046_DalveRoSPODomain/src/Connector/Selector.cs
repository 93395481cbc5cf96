/*
 * Message types that carry a folder or document selection from request to result, plus notices
 * about adapters, closing viewed documents and accessed content. Request messages are built from a
 * source string, while SelectFolder, SelectDocument, SelectDone and ContentAccessed take an
 * earlier Message as their source. ContentRecord matches a lookup key against its identifier or
 * paths, and FindFilePath picks which of its two paths to report.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Connector
{
    public sealed class RequestSelectFolder : Message
    {
        public RequestSelectFolder(string src) : base(src) { }
        public string Title { get; set; }

        public string ChronicleId { get; set; }
    }

    public sealed class SelectFolder : Message
    {
        /// <summary>
        /// Built from an earlier message rather than from a source string.
        /// </summary>
        public SelectFolder(Message src) : base(src) { }

        public string Title { get; set; }

        public ISession Session { get; set; }

        public string EntryIdHint { get; set; }
    }

    public sealed class RequestSelectDocument : Message
    {
        public RequestSelectDocument(string src) : base(src) { }

        public string Title { get; set; }

        public string ChronicleId { get; set; }

        public ISession Session { get; set; }
    }

    public sealed class SelectDocument : Message
    {
        public SelectDocument(Message src) : base(src) { }

        public string Title { get; set; }

        public ISession Session { get; set; }

        public string EntryIdHint { get; set; }
    }

    public sealed class SelectDone : Message
    {
        /// <summary>
        /// The CmsId is fixed at construction; ChronicleId is read through it.
        /// </summary>
        public SelectDone(Message src, CmsId cid) : base(src)
        {
            ObjectId = cid;
        }

        public CmsId ObjectId { get; }

        /// <summary>
        /// Null when no CmsId was given.
        /// </summary>
        public string ChronicleId => ObjectId?.ChronicleId;

        public ISession Session { get; set; }

        public string EntryIdHint { get; set; }
    }

    public sealed class AdapterReady : Message
    {
        public AdapterReady(string src, int adapterId) : base(src)
        {
            AdapterId = adapterId;
        }

        public int AdapterId { get; }
    }

    public sealed class CloseViewedDoc : Message
    {
        public CloseViewedDoc(string src, string uid) : base(src)
        {
            // A single id is wrapped in a one-element array so consumers always iterate a
            // sequence.
            ChronicleIds = new[] { uid };
        }

        public CloseViewedDoc(string src, IEnumerable<string> uids) : base(src)
        {
            // The sequence is stored as passed in, so a lazy enumerable is evaluated only when
            // read.
            ChronicleIds = uids;
        }

        public IEnumerable<string> ChronicleIds { get; }
    }

    public sealed class ContentAccessed : Message
    {
        public ContentAccessed(Message src, IEnumerable<ContentRecord> records) : base(src)
        {
            Records = records;
        }

        public IEnumerable<ContentRecord> Records { get; }
    }

    public sealed class ContentRecord
    {
        public string UniqueId { get; set; }
        public string Url { get; set; }
        public string FilePath { get; set; }

        public bool Select(string key)
        {
            // Checks in order: the key as a GUID against UniqueId, then as a path against Url,
            // then against FilePath; the first match ends the check.
            return UniqueId.MatchGuid(key) || Url.MatchPath(key) || FilePath.MatchPath(key);
        }
    }

    public sealed class FindFilePath : Message
    {
        public string ChronicleId { get; set; }
        public string EditingPath { get; set; }
        public string ViewingPath { get; set; }

        /// <summary>
        /// EditingPath wins when it has a value. For example, an empty EditingPath with ViewingPath
        /// "a.docx" yields "a.docx".
        /// </summary>
        public string FilePath => EditingPath.HasValue() ? EditingPath : ViewingPath;
    }

}
