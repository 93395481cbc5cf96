/*
 * Builds a localized warning text for a pending action, either on a set of nodes or on one id
 * path. Each collected message is joined with Environment.NewLine, and the result is an empty
 * string when no warning applies. Keys 1001 and 1002 check for remote locks, but only when the
 * config enables that check, and for unsaved content. Key 1007 checks unsaved content only, and
 * 1006 checks for nodes locked by others. Key 1023 passes the first node's id path to the other
 * overload, which checks the folder for cached documents. Document and cache status come from
 * events it publishes and then reads back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DalveRo.Library;
using DalveRo.Library.Log;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Dashboard.Message;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Message
{
    internal sealed class MessageProvider : IMessageProvider
    {
        private readonly IXLogger fLogger;
        private readonly IL10NService fL10NService;
        private readonly IPublisher fPubSub;
        private readonly ISpConfig fConfig;
        public MessageProvider(IXspServiceProvider xspProvider, IPubSub pubsub, ISpConfig spConfig)
        {
            fLogger = xspProvider.Logger;
            fL10NService = xspProvider.Display;
            fPubSub = pubsub;
            fConfig = spConfig;
        }

        /// <summary>
        /// Any other action key gives an empty string. For key 1023, nodes must hold at least one
        /// element, because First() is called on it.
        /// </summary>
        public string CreateWarningMessage(IXNodeViewModel[] nodes, int actionKey)
        {
            List<string> warnings = new List<string>();
            switch (actionKey)
            {
                case 1001:
                case 1002:
                    if(fConfig.RemoteLockWarningEnabled)
                       _CollectWarningForMetaLockedNodes(nodes, warnings);
                    _CollectWarningForUnsavedContent(nodes, warnings);
                    break;
                case 1007:
                    _CollectWarningForUnsavedContent(nodes, warnings);
                    break;
                case 1006:
                    // The message names the first node in the array, which need not be the node
                    // that is locked by another.
                    if(nodes.Any(n => n.LockStatus() == XLockStatus.IsLockedByOther))
                        warnings.Add(fL10NService.Emplace(NlsKey.CandidateLockedResource, nodes.First().Name));
                    break;
                case 1023:
                    var idPath = nodes.First().CreateIdPath();
                    // Only the first node's id path is checked, and the result of the id-path
                    // overload is returned as is.
                    return CreateWarningMessage(idPath, actionKey);
            }
            return string.Join(Environment.NewLine, warnings);
        }

        public string CreateWarningMessage(IXIdPath xIdPath, int actionKey)
        {
            List<string> warnings = new List<string>();
            switch (actionKey)
            {
                case 1023:
                    _CollectWarningForCachedDocumentsInFolder(xIdPath, warnings);
                    break;
            }
            return string.Join(Environment.NewLine, warnings);
        }

        private void _CollectWarningForMetaLockedNodes(IEnumerable<IXNodeViewModel> nodes, ICollection<string> warnings)
        {
            // At most one message is added, however many nodes are locked by others.
            if (nodes.Any(n => n.LockStatus() == XLockStatus.IsLockedByOther))
                warnings.Add(fL10NService[NlsKey.RemoteLockedWhenSave]);
        }

        private void _CollectWarningForUnsavedContent(IEnumerable<IXNodeViewModel> nodes, ICollection<string> warnings)
        {
            // All node paths go into one query event, so a single unsaved-changes message covers
            // the whole set.
            var resourceIds = (from n in nodes select n.Id.Path).ToArray();
            var evt = new QueryDocumentsStatusRequestedEvent(resourceIds);
            _QueryDocumentsStatus(evt, warnings);
        }

        private void _QueryDocumentsStatus(QueryDocumentsStatusRequestedEvent evt, ICollection<string> warnings)
        {
            // ContainUnsavedChanges is read from the event after Publish returns.
            fPubSub.Publish(evt);
            if (evt.ContainUnsavedChanges)
                warnings.Add(fL10NService[NlsKey.DocumentHasUnsavedChanges]);
        }

        private void _CollectWarningForCachedDocumentsInFolder(IXIdPath xIdPath, ICollection<string> warnings)
        {
            // The anchor id supplies both the path that is queried and the folder name placed in
            // the message.
            var xid = xIdPath.AnchorId;
            var evt = new QueryCacheStatusRequestedEvent(xid.Path);
            fPubSub.Publish(evt);
            if (evt.IsFolderInUse)
                warnings.Add(fL10NService.Emplace(NlsKey.FolderContainsCachedFiles, xid.Name));
        }
    }
}
