/*
 * Messages for the files the user edits locally: a request to show them, a fetch from the document
 * cache and its result, requests to check in, revert or delete chosen cache items, and steps that
 * drop items from the edit cache or turn them into check-in packages. Most carry the message they
 * answer as their source and hand it to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.MyFiles
{
    public sealed class ViewMyFiles : Message
    {
        public ViewMyFiles(Message src, ISession session) : base(src) => Session = session;
        public ISession Session { get; }
    }

    /// <summary>
    /// Asks the document cache for the files the session's user edits locally.
    /// </summary>
    public sealed class FetchMyFiles : Message
    {
        public FetchMyFiles(Message src, ISession session) : base(src) => Session = session;
        public ISession Session { get; }
    }

    public sealed class MyFilesFetched : Message
    {
        public MyFilesFetched(Message src, IEnumerable<ICacheItem> items) : base(src) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
    }

    /// <summary>
    /// RequestCheckin, RequestRevert and RequestDelete take no source message, so they use
    /// Message's parameterless constructor, unlike the other messages in this file.
    /// </summary>
    public sealed class RequestCheckin : Message
    {
        public RequestCheckin(IEnumerable<ICacheItem> items) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
    }

    public sealed class RequestRevert : Message
    {
        public RequestRevert(IEnumerable<ICacheItem> items) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
    }

    public sealed class RequestDelete : Message
    {
        public RequestDelete(IEnumerable<ICacheItem> items) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
    }

    /// <summary>
    /// Drops the items from the edit cache; their local files are then discarded in the editor.
    /// </summary>
    public sealed class DeleteEditItems : Message
    {
        public DeleteEditItems(Message src, IEnumerable<ICacheItem> items) : base(src) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
        /// <summary>
        /// Each read runs the Select again and builds a new array, one path per item in the order
        /// of Items; an item without a file path gives a null entry.
        /// </summary>
        public IEnumerable<string> FilePaths => Items.Select(item => item.FilePath).ToArray();
    }

    public sealed class CreateCheckinPackages : Message
    {
        public CreateCheckinPackages(Message src, IEnumerable<ICacheItem> items) : base(src) => Items = items;
        public IEnumerable<ICacheItem> Items { get; }
        /// <summary>
        /// Built afresh on each read, like FilePaths, with one object per cache item.
        /// </summary>
        public IEnumerable<ICmsObject> Objects => Items.Select(item => item.Object).ToArray();
    }

    public sealed class CheckinPackagesReady : Message
    {
        public CheckinPackagesReady(Message src, IEnumerable<CheckinPackage> pkgs) : base(src) => Packages = pkgs;
        public IEnumerable<CheckinPackage> Packages { get; }
    }
}
