/*
 * Records the chain of Markdown block and inline ranges around a position, from outermost to
 * innermost. Add always accepts the first item and afterwards only items contained in the last
 * accepted one. The named properties return the first item with a given name, or null when there
 * is none or nothing was added. The list properties tell kinds apart by the ListData flags stored
 * on the items.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.MD
{
    public sealed class RangeContext
    {
        private ICollection<RangeItem> fStack;

        public void Add(RangeItem item)
        {
            if (fStack == null)
            {
                fStack = new List<RangeItem>();
                fStack.Add(item);
                return;
            }

            // Only the innermost accepted item is compared: after 0..100 and 10..50, a range of
            // 60..70 is dropped even though it lies inside 0..100.
            if (fStack.Last().Contains(item))
            {
                fStack.Add(item);
            }
        }

        public void AddBlock(MarkdownName name, int start, int end)
        {
            var item = new BlockItem(name, start, end);
            Add(item);
        }

        public void AddInline(MarkdownName name, int start, int end)
        {
            var item = new InlineItem(name, start, end);
            Add(item);
        }

        public bool IsValid { get { return (fStack != null) && (fStack.Count > 0); } }

        public RangeItem StrongEmphasis { get { return Find(MarkdownName.Strong); } }

        public RangeItem Emphasis { get { return Find(MarkdownName.Emphasis); } }

        public RangeItem Insertion { get { return Find(MarkdownName.Insertion); } }

        public RangeItem Strikethrough { get { return Find(MarkdownName.Strikethrough); } }

        public RangeItem CodeSpan { get { return Find(MarkdownName.Code); } }

        public RangeItem MarkedText { get { return Find(MarkdownName.MarkedText); } }

        public RangeItem FencedCodeBlock { get { return Find(MarkdownName.FencedCode); } }

        /// <summary>
        /// An ATX heading wins if both kinds were recorded.
        /// </summary>
        public RangeItem Heading { get { return Find(MarkdownName.AtxHeading) ?? Find(MarkdownName.SetextHeading); } }

        public RangeItem BlockQuote { get { return Find(MarkdownName.BlockQuote); } }

        public int BlockQuoteLevel
        {
            get
            {
                // Returns -1 when nothing was recorded, unlike 0, which means ranges exist but
                // none is a block quote; two nested quotes give 2.
                if (fStack == null) return -1;

                return fStack.Where(item => item.Name == MarkdownName.BlockQuote).Count();
            }
        }

        public RangeItem BulletedList
        {
            get
            {
                // Task is checked first so a task list is not reported as bulleted; NumberedList
                // has no such check, so an ordered list holding a task item is still numbered.
                if (Task != null) return null;

                var item = Find(MarkdownName.List);
                // A list with no IsOrdered flag counts as bulleted, and a null item yields null
                // because the comparison with false is then false.
                return (item?.Get<bool>(ListData.IsOrdered, false) == false)
                        ?  item : null;
            }
        }

        public RangeItem NumberedList
        {
            get
            {
                var item = Find(MarkdownName.List);
                return (item?.Get<bool>(ListData.IsOrdered, false) == true)
                        ? item : null;
            }
        }

        public RangeItem Task
        {
            get
            {
                var item = Find(MarkdownName.ListItem);
                return (item?.Get<bool>(ListData.IsTask, false) == true)
                        ? item : null;
            }
        }

        public RangeItem List { get { return Find(MarkdownName.List); } }

        private RangeItem Find(MarkdownName name)
        {
            // FirstOrDefault returns the earliest added, which is the outermost match when several
            // items share a name.
            return fStack?.FirstOrDefault(item => item.Name == name);
        }
    }
}
