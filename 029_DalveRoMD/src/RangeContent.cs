/*
 * Collects nested inline ranges in which each new range must lie inside the last one accepted. The
 * first range is always kept, and later ranges that are not contained are dropped without notice.
 * Queries then pick out the Strong entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.MD
{
    public sealed class RangeContent
    {
        private ICollection<InlineItem> fInlineStack;

        public void Add(MarkdownName name, int start, int end)
        {
            if (fInlineStack == null)
            {
                fInlineStack = new List<InlineItem>();
                fInlineStack.Add(new InlineItem(name, start, end));
                return;
            }

            // The check is against the last accepted range only: after 10..20 and 12..18, a range
            // of 5..15 is dropped because 5 is below 12.
            if (fInlineStack.Last().Contains(start, end))
            {
                fInlineStack.Add(new InlineItem(name, start, end));
            }
        }

        public bool IsValid { get { return (fInlineStack != null) && (fInlineStack.Count > 0); } }

        public bool HasStrong
        {
            get
            {
                var item = fInlineStack?.FirstOrDefault(it => it.Name == MarkdownName.Strong);
                return item != null;
            }
        }

        public IEnumerable<RangeItem> StrongItems
        {
            get
            {
                // This returns null, not an empty sequence, when nothing has been added, so
                // callers must check before enumerating.
                return fInlineStack?.Where(item => item.Name == MarkdownName.Strong)
                                    .ToArray();
            }
        }
    }
}
