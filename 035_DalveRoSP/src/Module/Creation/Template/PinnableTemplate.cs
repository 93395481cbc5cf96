/*
 * Pairs a template item with a flag saying whether it is pinned; both values are set only in the
 * constructor.
 */
namespace DalveRo.SP.Module.Creation.Template
{
    using DalveRo.SP.Domain.Template;

    internal sealed class PinnableTemplate
    {
        public PinnableTemplate(ITemplateItem item, bool isPinned)
        {
            Item = item;
            IsPinned = isPinned;
        }

        public ITemplateItem Item { get; private set; }

        public bool IsPinned { get; private set; }
    }
}
