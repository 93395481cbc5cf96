/*
 * Requests a batch of file fetches under one session, with an optional pending message; each
 * package pairs a CMS object with an edit path, a view path and a stamp.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FetchFiles : Message {
        public FetchFiles(Message src, IEnumerable<FetchFilePackage> pkgs, ISession session) : base(src) {
            (Packages, Session) = (pkgs, session);
        }
        public IEnumerable<FetchFilePackage> Packages { get; }
        public ISession Session { get; }
        public Message PendingMessage { get; set; }
    }

    // one file can be fetched for editing or for viewing
    public sealed class FetchFilePackage : OperationPackage {
        public FetchFilePackage(ICmsObject cmsObj, string editFilePath, string viewFilePath, int vstamp) : base(cmsObj) {
            (EditFilePath, ViewFilePath, VStamp) = (editFilePath, viewFilePath, vstamp);
        }
        public int VStamp { get; }
        public string EditFilePath { get; }
        public string ViewFilePath { get; }
        /// <summary>
        /// The edit path wins when both are set; for example, edit "a.docx" with view "b.docx"
        /// gives "a.docx".
        /// </summary>
        public string FilePath => EditFilePath.HasValue() ? EditFilePath : ViewFilePath;
        public bool IsEditing => EditFilePath.HasValue();
        /// <summary>
        /// False when neither path has a value, so a package can be neither editing nor viewing.
        /// </summary>
        public bool IsViewing => !IsEditing && ViewFilePath.HasValue();
    }
}
