/*
 * Picks, from a web's recycle bin, the entries whose ids were listed in the action request's key
 * values, and reports progress per entry through an optional monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Packet
{
    internal sealed class RecycleBinActionPacket
    {
         #region Private fields

        private readonly IProgressMonitor fProgressMonitor;
        private readonly IEnumerable<Guid> fItemGuids;

        #endregion

        #region Exposed features
        
        public RecycleBinActionPacket(IExecuteNodeActionRequest request)
        {
            fProgressMonitor = request.ProgressMonitor;
            // Lazy: each value is cast to Guid only when enumerated, so a non-Guid value throws
            // InvalidCastException inside SelectRecycleBinItems, not here.
            fItemGuids = request.ActionInfo.KeyValues.Select(kv => (Guid)kv.Value);
            RelativeWebUrl = request.ActionInfo.FromLocation;
        }

        public string RelativeWebUrl { get; private set; }
        public string MessageTemplate { get; set; }

        public IEnumerable<RecycleBinItem> SelectRecycleBinItems(IEnumerable<RecycleBinItem> recycleBin)
        {
            var items = new List<RecycleBinItem>();
            // The Select is not a Guid[], so the ids are materialized on every call; items keep
            // recycle-bin order and appear once even if an id repeats.
            var itemGuids = fItemGuids as Guid[] ?? fItemGuids.ToArray();

            foreach (var rbItem in recycleBin)
            {
                if (itemGuids.Any(guid => guid.Equals(rbItem.Id)))
                {
                    items.Add(rbItem);
                }
            }

            return items;
        }

        public void NotifyProgress(string itemTitle)
        {
            // MessageTemplate must be set whenever a monitor exists, since string.Format throws on
            // a null format.
            if (fProgressMonitor != null) fProgressMonitor.Notify(string.Format(MessageTemplate, itemTitle));
        }

        #endregion
    }
}
