/*
 * Same shape as ChildObjectsFetched but a separate message type: child data items, the user and
 * their container, set once in the constructor.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class SomeChildObjectsFetched : Message {
        public SomeChildObjectsFetched(Message src,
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
