/*
 * Carries the data items read for a container's children, together with the user and the container
 * object itself; all three are set once in the constructor and are read-only afterwards.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class ChildObjectsFetched : Message {
        public ChildObjectsFetched( Message src,
                                    IEnumerable<ICmsData> data,
                                    CmsUser user,
                                    ICmsObject container
                                  ) : base(src) {
            (Data, User, Container) = (data, user, container);
        }
        public IEnumerable<ICmsData> Data { get; }
        public CmsUser User { get; }
        public ICmsObject Container { get; }
    }
}
