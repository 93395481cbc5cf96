/*
 * Carries the inputs and results of one folder fetch: the container id, the trigger string, the
 * query service, and two query contexts built from the child-folder and child-document queries.
 * ContainerObject is the only member that can be set after construction.
 */
using System;
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class FetchFolderContext : ProviderContextBase
    {
        public FetchFolderContext(CmsId containerId, String trigger, IQueryService queryService, PassthroughQuery foldersQuery, PassthroughQuery documentsQuery)
        {
            ContainerId = containerId;
            Trigger = trigger;
            QueryService = queryService;
            ChildFoldersContext = new QueryContext(foldersQuery);
            ChildDocumentsContext = new QueryContext(documentsQuery);
        }

        public CmsId ContainerId { get; private set; }
        public String Trigger { get; private set; }
        public IQueryService QueryService { get; private set; }
        public QueryContext ChildFoldersContext { get; private set; }
        public QueryContext ChildDocumentsContext { get; private set; }

        public DataObject ContainerObject { get; set; }
        /// <summary>
        /// The child lists are not stored here: each read goes to the context's DataObjects, so
        /// both lists show whatever their contexts hold at that moment.
        /// </summary>
        public IEnumerable<DataObject> ChildFolders { get { return ChildFoldersContext.DataObjects; } }
        public IEnumerable<DataObject> ChildDocuments { get { return ChildDocumentsContext.DataObjects; } }
    }
}
