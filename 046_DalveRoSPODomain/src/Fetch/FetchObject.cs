/*
 * Abstract base for fetch requests: it keeps one FetchArgs and reads its four values through it,
 * so later changes to that object show up here.
 */
using DalveRo.SPO.Domain.Cms;
namespace DalveRo.SPO.Domain.Fetch {
    public abstract class FetchObject : Message {
        private readonly FetchArgs fArgs;
        /// <summary>
        /// args must not be null, because it is dereferenced at once to fill LogData.
        /// </summary>
        protected FetchObject(string src, FetchArgs args) : base(src) {
            fArgs = args;
            LogData.target = args.ServerRelativeUrl;
            LogData.entry = args.EntryId;
            LogData.forced = args.Forced;
        }
        public CmsId ObjectId => fArgs.ObjectId;
        public string EntryId => fArgs.EntryId;
        public bool Forced => fArgs.Forced;
        public string ServerRelativeUrl => fArgs.ServerRelativeUrl;
    }
}
