using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Copy {
    /// <summary>
    /// Asks to copy the packages' objects into their container, with the saved copy options.
    /// </summary>
    public sealed class CopyHere : Message {
        public CopyHere(Message src, IEnumerable<CopyPackage> pkgs, ISession session, CopyInput input) : base(src) =>
            (Packages, Session, Input) = (pkgs, session, input);
        public IEnumerable<CopyPackage> Packages { get; }
        public ISession Session { get; }
        public CopyInput Input { get; }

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
    /// One object to copy into Container; an empty NewName keeps the object's own name.
    /// </summary>
    public sealed class CopyPackage : OperationPackage {
        public CopyPackage(ICmsObject cmsObj, ICmsObject container) : base(cmsObj) => Container = container;
        public ICmsObject Container { get; }
        public string ContainerRelativeUrl => Container.FolderRelativeUrl;
        public string NewName { get; set; }
    }

    /// <summary>
    /// Saved copy options; NewName belongs to one copy and is not saved.
    /// </summary>
    public sealed class CopyInput : DataBag<CopyInput> {
        public static CopyInput Default => new CopyInput();

        [JsonProperty("copy.overwrite.enabled")]
        public bool OverwriteEnabled { get; set; }

        [JsonProperty("copy.silent.enabled")]
        public bool SilentEnabled { get; set; }

        [JsonIgnore]
        public string NewName { get; set; }
    }

    public sealed class CopyDone : OperationDone {
        public CopyDone(Message src, IEnumerable<string> chronicleIds, IEnumerable<ICmsData> dataMap) : base(src, chronicleIds, dataMap) { }
        public CmsUser User { get; set; }
        public ICmsObject Container { get; set; }
    }
}
