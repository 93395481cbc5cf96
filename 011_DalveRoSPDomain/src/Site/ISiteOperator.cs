/*
 * Declares the public operations side of the site: refreshing a container or node with a bool
 * result, querying a list, dispatching node and resource actions, and reading version data for
 * locators.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Site
{
    public interface ISiteOperator
    {
        bool RefreshContainer(IRefreshContainerRequest request);

        bool RefreshNode(IRefreshNodeRequest request);

        void QueryList(IQueryListRequest request);

        void DispatchCommand(IExecuteNodeActionRequest request);

        void DispatchResourceAction(IExecuteResourceActionRequest request);

        VersionData QueryVersionData(IEnumerable<ISpLocator> locators);
    }
}
