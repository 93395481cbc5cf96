/*
 * Carries a fetched VDM: its id, a trigger, the root data and an array of nodes, with Data joining
 * the root and nodes into one sequence.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class VdmFetched {
        public CmsId VdmId { get; set; }

        public string Trigger { get; set; }

        public ICmsData Vdm { get; set; }

        public ICmsData[] VdmNodes { get; set; }

        /// <summary>
        /// Yields Vdm first and then each entry of VdmNodes in order, computed again on each
        /// enumeration. VdmNodes must be non-null by the time enumeration reaches it.
        /// </summary>
        public IEnumerable<ICmsData> Data {
            get { // important, because pulse is not free
                yield return this.Vdm;
                foreach (ICmsData node in this.VdmNodes)
                    yield return node;
            }
        }
    }
}
