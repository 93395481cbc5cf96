/*
 * Plain settable values for a web fetch, filled by SpWeb and SpSite from the action package and
 * their own Guid before they call FetchWeb.
 */
using System;

using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Message
{
    internal sealed class FetchWebRequest : IFetchWebRequest
    {
        public FetchWebRequest() { }

        public IXId Id { get; set; }

        public Guid Guid { get; set; }

        public IWorkPackage WorkPackage { get; set; }

        public TaskKey TaskKey { get; set; }

        public string ProfileName { get; set; }

        public object Source { get; set; }
    }
}
