/*
 * Carries the inputs of a Vdm fetch and, once Initialize has run, the query context for its nodes.
 * VdmNodesContext stays null until then, so VdmNodes should only be read after Initialize.
 */
using System;
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.Services.Core;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class FetchVdmContext : ProviderContextBase
    {
        public FetchVdmContext(CmsId vdmId, String trigger, bool current, IQueryService queryService)
        {
            VdmId = vdmId;
            Trigger = trigger;
            IsCurrent = current;
            QueryService = queryService;
        }

        public CmsId VdmId { get; private set; }
        public String Trigger { get; private set; }
        public bool IsCurrent { get; private set; }
        public IQueryService QueryService { get; private set; }
        public QueryContext VdmNodesContext { get; private set; }

        public void Initialize(Dql dql)
        {
            // Picks which id to query. With IsCurrent set, dql.QueryCurrentId is asked first; when
            // IsCurrent is false or that lookup gives null, the given VdmId is used.
            CmsId vdmId = null;
            if (IsCurrent)
            {
                vdmId = dql.QueryCurrentId(VdmId, QueryService);
            }

            if (vdmId == null)
            {
                vdmId = VdmId;
            }

            var vdmNodesQuery = dql.VdmNodesQuery(vdmId.ObjectId);
            VdmNodesContext = new QueryContext(vdmNodesQuery);
        }

        public DataObject VdmObject { get; set; }
        public IEnumerable<DataObject> VdmNodes { get { return VdmNodesContext.DataObjects; } }
    }
}
