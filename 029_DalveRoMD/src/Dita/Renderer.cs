/*
 * Walks a Markdig syntax tree and dispatches each node to a registered handler, which writes DITA
 * through the shared writer and context. Nodes without a handler are handled generically.
 * Container blocks and container inlines render their children, and any other node becomes an XML
 * comment of its text. When children are iterated through the ContainerBlock and ContainerInline
 * overloads, each child gets first and last position flags in the context, and the previous flags
 * are restored afterwards. Render(MarkdownDocument) ends by having the writer close every element
 * still open.
 */
using Markdig.Renderers.Html;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD.Dita
{
    sealed class Renderer: IRenderer
    {
        RenderOptions fOptions;
        RenderContext fContext;
        IWriter fWriter;
        HandlerManager fHandlerManager = new HandlerManager();

        public Renderer(RenderOptions options, RenderContext context, IWriter writer)
        {
            fOptions = options;
            fContext = context;
            fWriter = writer;
        }

        public Renderer Add(IHandler handler)
        {
            // Returns this so registrations chain, as in Dita._Setup.
            fHandlerManager.Add(handler);
            return this;
        }

        public void Render(MarkdownDocument doc)
        {
            _Render(doc);
            // Runs once, after the whole tree, so elements handlers left open are closed at the
            // end of the output.
            fWriter.EndElements();
        }

        public void Render(IMarkdownObject obj)
        {
            _Render(obj);
        }

        /// <summary>
        /// Inlines
        /// </summary>
        public void RenderChildren(LeafBlock leafBlock)
        {
            if (leafBlock == null) return;
            // Walks the leaf's top-level inline siblings without setting position flags; container
            // inlines go to _RenderObject, which renders their children directly, while other
            // inlines go through _Render and its handler lookup.
            for (Inline node = leafBlock.Inline; node != null; node = node.NextSibling)
            {
                var containerInline = node as ContainerInline;
                if (containerInline != null)
                {
                    _RenderObject(containerInline);
                }
                else
                {
                    _Render(node);
                }
            }
        }

        /// <summary>
        /// Blocks
        /// </summary>
        public void RenderChildren(ContainerBlock containerBlock)
        {
            if (containerBlock == null) return;
            for (int i = 0; i < containerBlock.Count; i++)
            {
                // Example: with three children the flags are first-only, neither, last-only; a
                // single child is both first and last. The saved flags are restored after each
                // child so a nested walk cannot change them for the next sibling.
                var saveState = fContext.SavePositionState(
                    isFirst: i == 0,
                    isLast: i + 1 == containerBlock.Count);
                _Render(containerBlock[i]);
                fContext.LoadPositionState(saveState);
            }
        }

        /// <summary>
        /// Inlines
        /// </summary>
        public void RenderChildren(ContainerInline containerInline)
        {
            if (containerInline == null) return;
            var isFirst = true;

            for (Inline node = containerInline.FirstChild; 
                    node != null; node = node.NextSibling)
            {
                // _SkipTo may move past inlines a handler already consumed, returning the inline
                // after the marked end node; the loop then advances from that node.
                node = _SkipTo(node);
                // The marked end node was the last sibling, so nothing remains to render.
                if (node == null) break;
                var saveState = fContext.SavePositionState(
                    isFirst: isFirst,
                    isLast: node.NextSibling == null);
                _Render(node);
                fContext.LoadPositionState(saveState);
                isFirst = false;
            }
        }

        public void Render(LeafBlock leafBlock, DitaClass cls, Attributes atts = null)
        {
            atts = atts ?? new Attributes();
            // Copies any id that Markdig attached to the block's HTML attributes onto the DITA
            // element.
            string id = leafBlock.GetAttributes()?.Id;
            if (id != null)
            {
                atts.Add("", "id", "id", "CDATA", id);
            }
            fWriter.StartElement(cls, atts);
            RenderChildren(leafBlock);
            fWriter.EndElement();
        }

        #region implements

        /// <summary>
        /// Public so handlers can render nested nodes through the same dispatch: a handler for the
        /// exact type first, then generic container traversal, else a comment.
        /// </summary>
        public void _Render(IMarkdownObject obj)
        {
            if (obj == null) return;
            // get renderer matches current object
            IHandler handler = fHandlerManager.Get(obj);
            if (handler != null)
            {
                handler.Write(this, fOptions, fContext, fWriter, obj);
            }
            else
            {
                // Both container checks come before the catch-all so containers without a handler
                // still have their children rendered.
                if (obj is ContainerBlock) _RenderObject((ContainerBlock)obj);
                else if (obj is ContainerInline) _RenderObject((ContainerInline)obj);
                else _RenderObject(obj);
            }
        }

        void _RenderObject(ContainerBlock containerBlock)
        {
            if (containerBlock != null)
            {
                RenderChildren(containerBlock);
            }
        }

        void _RenderObject(ContainerInline containerInline)
        {
            if (containerInline != null)
            {
                RenderChildren(containerInline);
            }
        }
        
        /// <summary>
        /// other block or inline types, simply write a comment
        /// </summary>
        /// <param name="obj"></param>
        void _RenderObject(IMarkdownObject obj)
        {
            // The comment text is whatever Markdig's ToString returns for that node type.
            fWriter.WriteComment(obj.ToString());
        }
        #endregion implements

        #region HtmlInlineEnd

        /// <summary>
        /// If we are in the situtation we skipped some nodes and we are looking forward to find
        /// the right pair of nodes begin and end of a simple table, we need to look for it,
        /// and skip it until we find the end.
        /// </summary>
        /// <param name="inlineBeg"></param>
        /// <returns></returns>
        Inline _SkipTo(Inline inlineBeg)
        {
            // HtmlInlineEnd is a one-shot marker from a handler: it is cleared on first use
            // whether or not the end node is found.
            HtmlInline end = fContext.HtmlInlineEnd;
            if (end != null)
            {
                fContext.HtmlInlineEnd = null;
                for (Inline p = inlineBeg; p != null; p = p.NextSibling)
                {
                    // Compared by reference; if the marker is not among the following siblings,
                    // rendering resumes at inlineBeg as if nothing were skipped.
                    if (p == end)
                    {
                        return p.NextSibling;
                    }
                }
            }
            return inlineBeg;
        }
        #endregion HtmlInlineEnd
    }
}
