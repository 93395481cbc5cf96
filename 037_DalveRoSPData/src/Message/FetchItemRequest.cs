/*
 * Carries what is needed to fetch one list item: identifiers read through from the wrapped node
 * data, plus a work package, profile name, task key and source that callers set after
 * construction.
 */
using System;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Message
{
    #region Internal Class(es)

    internal class FetchListRequestBase
    {
        private readonly Model.SpNodeData fData;

        protected FetchListRequestBase(IXNodeData nodeData)
        {
            // The cast needs the concrete SpNodeData type; any other IXNodeData implementation
            // throws InvalidCastException here.
            fData = (Model.SpNodeData)nodeData;
        }

        public IXNodeData NodeData { get { return fData; } }

        public IXId Id { get { return fData.Id; } }
        public Guid Guid { get { return fData.Guid; } }
        public string FolderPath { get { return fData.FolderPath; } }

        public Guid ListGuid { get { return fData.ListGuid; } }
        public Guid WebGuid { get { return fData.WebGuid; } }

        public IWorkPackage WorkPackage { get; set; }

        public string ProfileName { get; set; }
        public TaskKey TaskKey { get; set; }
        public object Source { get; set; }
    }

    internal sealed class FetchItemRequest : FetchListRequestBase, IFetchItemRequest
    {
        public FetchItemRequest(IXNodeData nodeData)
            : base(nodeData)
        {
        }
    }

    #endregion
}
