/*
 * Result contract of a node action that exposes the update result and hands content, nodes or ids
 * to callbacks. TreatAs returns an IDisposable, which suits a using block.
 */
using System;

using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface IExecuteNodeActionResponse : IExecuteActionResponse
    {
		IXIdPath ParentIdPath { get; set; }

		bool HasContent { get; }		

		INodeCollectionUpdateResult UpdateResult { get; }

        object Source { get; }

		void ProvideContent(Action<SpContent> action);

		void ProvideNode(Action<IXNode> action);

        void ProvideId(Action<IXId> action);

		bool MatchByLocation(IXNode n);

        IDisposable TreatAs(int actionKey);
    }
}
