/*
 * Messages for the recycle bin view: a request to show it for a session, the fetched items
 * together with any errors, requests to restore or delete chosen items, and a report of the items
 * that were restored.
 */
using System;
using System.Collections.Generic;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.RecycleBin
{
    public sealed class ViewRecycleBin : Message
    {
        public ViewRecycleBin(Message src, ISession session) : base(src) => Session = session;
        public ISession Session { get; }
    }

    /// <summary>
    /// The user's files and folders in the site's recycle bin; Errors is empty when the fetch went
    /// through.
    /// </summary>
    public sealed class RecycleBinFetched : Message
    {
        public RecycleBinFetched(Message src, IEnumerable<IRecycledItem> items) : base(src) => Items = items;
        public IEnumerable<IRecycledItem> Items { get; }
        /// <summary>
        /// Set after construction rather than passed in, so it is null until someone assigns it.
        /// </summary>
        public IEnumerable<Exception> Errors { get; set; }
    }

    public sealed class RestoreRecycledItems : Message
    {
        /// <summary>
        /// The restore and delete requests take no source message, unlike the other messages here.
        /// </summary>
        public RestoreRecycledItems(IEnumerable<IRecycledItem> items) => Items = items;
        public IEnumerable<IRecycledItem> Items { get; }
    }

    public sealed class DeleteRecycledItems : Message
    {
        public DeleteRecycledItems(IEnumerable<IRecycledItem> items) => Items = items;
        public IEnumerable<IRecycledItem> Items { get; }
    }

    public sealed class RecycledItemsRestored : Message
    {
        public RecycledItemsRestored(Message src, IEnumerable<IRecycledItem> items) : base(src) => Items = items;
        public IEnumerable<IRecycledItem> Items { get; }
    }
}
