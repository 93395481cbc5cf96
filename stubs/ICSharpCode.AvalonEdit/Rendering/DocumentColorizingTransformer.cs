// Stands in for AvalonEdit's DocumentColorizingTransformer: calls ColorizeLine for each visual
// line and lets it restyle parts of the line through ChangeLinePart.
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        private IList<VisualLineElement> fElements;

        protected ITextRunConstructionContext CurrentContext { get; private set; }

        public void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements)
        {
            CurrentContext = context;
            fElements = elements;
            try
            {
                ColorizeLine(context.VisualLine.FirstDocumentLine);
            }
            finally
            {
                CurrentContext = null;
                fElements = null;
            }
        }

        protected abstract void ColorizeLine(DocumentLine line);

        /// <summary>Runs action on the elements that cover the document range [startOffset, endOffset).</summary>
        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            // The offsets are not checked against the current line here. AvalonEdit throws
            // ArgumentOutOfRangeException when either offset lies outside it.
            int lineStart = CurrentContext.VisualLine.StartOffset;
            int start = startOffset - lineStart;
            int end = endOffset - lineStart;
            _SplitAt(start);
            _SplitAt(end);
            foreach (var element in fElements)
            {
                if (element.RelativeTextOffset >= start && element.RelativeTextOffset + element.DocumentLength <= end
                    && element.DocumentLength > 0)
                    action(element);
            }
        }

        private void _SplitAt(int relativeOffset)
        {
            for (int i = 0; i < fElements.Count; i++)
            {
                var element = fElements[i];
                if (element.RelativeTextOffset < relativeOffset
                    && relativeOffset < element.RelativeTextOffset + element.DocumentLength)
                {
                    fElements.Insert(i + 1, element.Split(relativeOffset));
                    return;
                }
            }
        }
    }
}
