/*
 * Collects CmsPath values built from id sequences, skipping null-free empty sequences, in
 * insertion order, and carries a selected chronicle id alongside them for a later restore of tree
 * state.
 */
using System.Collections.Generic;
using DalveRo.DS.Command;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Select;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeState
    {
        public void Collect(IEnumerable<string> cids)
        {
            if (cids.IsEmpty() == false)
            {
                var path = new CmsPath(cids);
                fPaths.Add(path);
            }
        }


        public IEnumerable<CmsPath> Paths
        {
            get { return fPaths; }
        }


        public string SelectedChronicleId { get; set; }


        private readonly IList<CmsPath> fPaths = new List<CmsPath>();
    }
}
