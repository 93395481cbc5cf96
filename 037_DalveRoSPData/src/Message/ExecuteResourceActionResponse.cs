/*
 * Collects the per-node results of a resource action, which may be added from several threads
 * through a synchronized collection, and derives from them the error, the updated nodes, the
 * updated web URLs and the removed locators. Four notifier callbacks are registered with the base
 * class in a fixed order: error, properties fetch, recycle bin, and a catch-all completion. Each
 * returns true when it has dealt with the action and false to decline; the catch-all always
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ObjectBuilder2;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Message
{
    internal sealed class ExecuteResourceActionResponse : ActionResponse, IExecuteResourceActionResponse
    {
        #region Private fields

        private readonly IExecuteResourceActionRequest fRequest;
        private readonly SynchronizedCollection<SpNodeResult> fFetchResult = new SynchronizedCollection<SpNodeResult>();

        #endregion

        #region Constructors

        public ExecuteResourceActionResponse(IExecuteResourceActionRequest request)
        {
            fRequest = request;

            new Func<IPublisher, bool>[]
            {
                _NotifyActionError,
                _NotifyPropertiesActionExecuted,
                _NotifyRecycleBinActionExecuted,
                _NotifyOtherActionExecuted
            }.ForEach(_AddNotifier);
        }

        #endregion

        #region Exposed properties

        public int ActionKey { get { return fRequest.ActionKey; } }

        /// <summary>
        /// Only the first failed result's exception is reported here; ErrorInfo carries all of
        /// them, keyed by node name.
        /// </summary>
        public override Exception Exception
        {
            get
            {
                return fFetchResult.Where(r => r.HasError).Select(r => r.Exception).FirstOrDefault();
            }
        }

        public ErrorInfo ErrorInfo
        {
            get
            {
                // A new ErrorInfo is built on each read, so it reflects results added since the
                // last call.
                var errorInfo = new ErrorInfo();
                fFetchResult.Where(result => result.HasError)
                    .ForEach(failedResult => errorInfo.Add(failedResult.Name, failedResult.Exception));

                return errorInfo;
            }
        }

        public IEnumerable<string> UpdatedRelativeWebUrls
        {
            get
            {
                return fFetchResult.Where(nodeResult => !string.IsNullOrEmpty(nodeResult.RelativeWebUrl))
                             .Select(nodeResult => nodeResult.RelativeWebUrl);
            }
        }

        public IEnumerable<IXNode> UpdatedNodes
        {
            get
            {
                // Removed and failed results are left out even when they carry a node;
                // RemovedLocators lists removed results whether or not they also failed.
                return fFetchResult.Where(r => null != r.Node && !r.HasError && !r.Removed)
                             .Select(r => r.Node);
            }
        }

        public IEnumerable<ISpLocator> RemovedLocators
        {
            get
            {
                return fFetchResult.Where(r => r.Removed)
                             .Select(r => r.Locator);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Non-item nodes never match. Otherwise the test is a case-insensitive suffix check: a
        /// locator path "/sites/a/Docs/F.txt" matches an item whose relative URL is "docs/f.txt".
        /// </summary>
        public bool Match(ISpLocator locator, IXNode node)
        {
            var item = node as ISpItem;
            return null != item ? DalveRo.Library.Extension.StringExtensions.EndsWithIgnoreCase(locator.AbsolutePath, item.RelativeUrl) : false;
        }

        public void CollectCacheData(Action<SpContent> collector)
        {
            fFetchResult.Where(r => null != r.Content).ForEach(r => collector(r.Content));
        }

        public void RemoveCacheDataForEdit(Action<IXNode> remover)
        {
            // Unlike UpdatedNodes, removed results are included here; only failed ones and those
            // without a node are skipped.
            fFetchResult.Where(r => null != r.Node && !r.HasError).ForEach(r => remover(r.Node));
        }

        public void NotifyActionExecuted(IPublisher publisher)
        {
            _NotifyActionExecuted(publisher);
        }

        public void AddNodeResult(SpNodeResult result)
        {
            fFetchResult.Add(result);
        }

        #endregion

        #region Private methods

        private bool _NotifyActionError(IPublisher publisher)
        {
            if (HasError)
            {
                publisher.Publish(new CommandFailedEvent(ErrorInfo));
                return true;
            }

            return false;
        }

        private bool _NotifyPropertiesActionExecuted(IPublisher publisher)
        {
            switch (ActionKey)
            {
                case 1042:
                case 1043:
                    // Expects at least one node result, since First throws on an empty collection;
                    // any results after the first are ignored.
                    var result = fFetchResult.First();
                    publisher.Publish(new NodePropertiesFetchedEvent(result.ListId, result.FieldValues));
                    return true;
                default:
                    return false;
            }
        }

        private bool _NotifyRecycleBinActionExecuted(IPublisher publisher)
        {
            switch (ActionKey)
            {
                case 1100:
                case 1101:
                case 1102:
                    // Returns true for these keys without publishing any event.
                    return true;
                default:
                    return false;
            }
        }

        private bool _NotifyOtherActionExecuted(IPublisher publisher)
        {
            // Accepts every action key and publishes its completion.
            publisher.Publish(new CommandCompletedEvent(ActionKey));
            return true;
        }

        #endregion
    }
}
