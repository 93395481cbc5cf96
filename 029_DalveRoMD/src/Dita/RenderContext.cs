using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using DalveRo.MD.Dita.Model;

namespace DalveRo.MD.Dita
{
    /// <summary>
    /// Mutable per-render state shared by all handlers; not safe to share across concurrent
    /// renders.
    /// </summary>
    sealed class RenderContext: IRenderContext
    {
        readonly IIdProvider fIdProvider;

        bool fInSection;

        public RenderContext(IIdProvider idProvider)
        {
            fIdProvider = idProvider;
        }

        public bool IsFirstInContainer { get; internal set; }

        public bool IsLastInContainer { get; internal set; }

        public IMarkdownObject CurrentNode { get; internal set; }
        /// <summary>
        /// header level: # H1, ## H2, ...
        /// </summary>
        public int CurrentHeaderLevel { get; set; }

        public Table CurrentTableNode { get; set; }

        public int CurrentTableColumn { get; set; }

        public YamlFrontMatter CurrentFrontMatter { get; set; }
        /// <summary>
        /// If no paragrah after header, markdown header can be 
        /// a paragrap in dita topic that can't accept any block
        /// elements, in that situation we need to render a shortdesc,
        /// we might need a newline after header
        /// </summary>
        public ParagraphBlock ShortDescParagraph { get; set; }
        /// <summary>
        /// A simple table node contains a complex table, we need to render it differently.
        /// </summary>
        public HtmlInline HtmlInlineEnd { get; set; }

        /// <summary>
        /// Called when enter a DITA topic.
        /// </summary>
        /// <param name="id"></param>
        public void StartTopic(string id)
        {
            // Each StartTopic must be matched by EndTopic, or later IDs are checked against the
            // wrong scope.
            fIdProvider.StartScope(id);
        }

        /// <summary>
        /// Called when left a DITA topic.
        /// </summary>
        public void EndTopic()
        {
            fIdProvider.EndScope();
        }

        /// <returns>
        /// True, if a section started
        /// </returns>
        public bool StartSection()
        {
            // Sections do not nest; a second start while one is open returns false so the caller
            // does not open another element.
            if (!fInSection)
            {
                fInSection = true;
                return true;
            }
            return false;
        }

        /// <returns>
        /// True, if a section ended
        /// </returns>
        public bool EndSection()
        {
            if (fInSection)
            {
                fInSection = false;
                return true;
            }
            return false;
        }

        public string GenerateId(DitaClass cls)
        {
            return fIdProvider.GenerateId(cls, null);
        }

        public string GenerateId(string content, string id)
        {
            return fIdProvider.GenerateId(content, id);
        }
        
        public string GenerateTopicId(string content, string id)
        {
            return fIdProvider.GenerateTopicId(content, id);
        }

        /// <summary>
        /// Sets the flags for the child and returns the previous values, which the caller must pass
        /// back to LoadPositionState.
        /// </summary>
        public PositionState SavePositionState(bool isFirst, bool isLast)
        {
            var state = new PositionState();
            state.IsFirst = IsFirstInContainer;
            state.IsLast = IsLastInContainer;
            IsFirstInContainer = isFirst;
            IsLastInContainer = isLast;
            return state;
        }

        public void LoadPositionState(PositionState state)
        {
            IsFirstInContainer = state.IsFirst;
            IsLastInContainer = state.IsLast;
        }
    }
}
