using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Commands {
    /// <summary>
    /// Sids, Ids and Current are separate lists with no shown link between their lengths.
    /// </summary>
    public class ExecuteAction {
        public string Trigger { get; set; }

        public string Action { get; set; }

        public IList<long> Sids { get; set; }

        public IList<CmsId> Ids { get; set; }

        public IList<bool> Current { get; set; }

        // exemple: curent normal -> parentId must be provided
        // curent shortcut + CopyAndDeleteFile -> parent id can be resolved from the container of the shortcut
        // no curent shortcut + CopyAndDeleteFile -> parent cannot be resolved and assumed to be zero
        public CmsId ParentId { get; set; }
    }

    /// <summary>
    /// Adds the resolved objects alongside the ids of the base message.
    /// </summary>
    public sealed class ExecuteAction2 : ExecuteAction {
        public IList<ICmsObject> Objects { get; set; }
    }
}
