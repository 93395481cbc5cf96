using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Move {
    /// <summary>
    /// Asks to move the packages' objects into their container, with the saved move options.
    /// </summary>
    public sealed class MoveHere : Message {
        public MoveHere(Message src, IEnumerable<MovePackage> pkgs, ISession session, MoveInput input) : base(src) =>
            (Packages, Session, Input) = (pkgs, session, input);
        public IEnumerable<MovePackage> Packages { get; }
        public ISession Session { get; }
        public MoveInput Input { get; }

        private string fNewName;
        /// <summary>
        /// A new name only makes sense for a single object, so it is handed to the one package.
        /// </summary>
        public string NewName {
            get => fNewName;
            set {
                fNewName = value;
                if (Packages?.Count() == 1)
                    Packages.First().NewName = value;
            }
        }
    }

    /// <summary>
    /// One object to move into Container; an empty NewName keeps the object's own name.
    /// </summary>
    public sealed class MovePackage : OperationPackage {
        public MovePackage(ICmsObject cmsObj, ICmsObject container) : base(cmsObj) => Container = container;
        public ICmsObject Container { get; }
        public string ContainerRelativeUrl => Container.FolderRelativeUrl;
        public string NewName { get; set; }
        /// <summary>
        /// An object the user holds checked out stays checked out after the move.
        /// </summary>
        public bool IsEditable => Object.IsEditable;
    }

    /// <summary>
    /// Saved move options; NewName belongs to one move and is not saved.
    /// </summary>
    public sealed class MoveInput : DataBag<MoveInput> {
        public static MoveInput Default => new MoveInput();

        [JsonProperty("move.overwrite.enabled")]
        public bool OverwriteEnabled { get; set; }

        [JsonProperty("move.silent.enabled")]
        public bool SilentEnabled { get; set; }

        [JsonIgnore]
        public string NewName { get; set; }
    }

    /// <summary>
    /// MovedMap holds the objects as they were, RebaseMap the old and new server-relative urls.
    /// </summary>
    public sealed class MoveDone : OperationDone {
        public MoveDone(Message src, IEnumerable<string> chronicleIds, IEnumerable<ICmsData> dataMap) : base(src, chronicleIds, dataMap) { }
        public CmsSite Site { get; set; }
        public CmsUser User { get; set; }
        public ICmsObject Container { get; set; }
        public IEnumerable<ICmsObject> MovedMap { get; set; }
        public IEnumerable<KeyValue> RebaseMap { get; set; }
    }

    /// <summary>
    /// An object's server-relative url changed from OldRelUrl to NewRelUrl in the given site.
    /// </summary>
    public sealed class ServerRelativeUrlUpdated : Message {
        public ServerRelativeUrlUpdated(Message src, string oldRelUrl, string newRelUrl, CmsSite site) : base(src) =>
            (OldRelUrl, NewRelUrl, Site) = (oldRelUrl, newRelUrl, site);
        public string OldRelUrl { get; }
        public string NewRelUrl { get; }
        public CmsSite Site { get; }
    }
}
