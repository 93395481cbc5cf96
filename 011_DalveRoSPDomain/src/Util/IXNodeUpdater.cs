/*
 * Declares an internal helper that updates nodes from node-action and resource-action responses,
 * with a separate check for whether a node-action response calls for an update.
 */
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Util
{
    internal interface IXNodeUpdater
    {
        bool ShouldUpdateNodesWithActionResponse(IExecuteNodeActionResponse response);

        void UpdateNodesWithActionResponse(IExecuteNodeActionResponse response);

        void UpdateNodesWithActionResponse(IExecuteResourceActionResponse response);
    }
}
