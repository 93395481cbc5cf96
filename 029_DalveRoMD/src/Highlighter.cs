/*
 * Maps Markdown element kinds to functions that pick the matching highlight from a theme, split
 * into block-level and inline tables. The tables store selectors rather than highlights, so each
 * lookup reads whichever theme is passed at call time and a theme change needs no rebuilt table.
 * Kinds absent from a table have no entry, so indexing with one throws KeyNotFoundException.
 */
using Markdig.Helpers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using System;
using System.Collections.Generic;

namespace DalveRo.MD {
  using FuncHighlight = Func<Theme, Highlight>;

  public static class Highlighter {
    public static readonly Dictionary<MarkdownName, FuncHighlight> BlockHighlighter =
       new Dictionary<MarkdownName, FuncHighlight> {
         { MarkdownName.HeadingBlock  , t => t.HighlightHeading },
         { MarkdownName.LinkRefDefGroup, t => t.HighlightHeading },
         { MarkdownName.QuoteBlock    , t => t.HighlightBlockQuote },
         { MarkdownName.BoldEm        , t => t.HighlightStrongEmphasis },
         { MarkdownName.CodeBlock     , t => t.HighlightBlockCode },
         { MarkdownName.YamlFrontMatter, t => t.HighlightBlockCode },
         { MarkdownName.CustomContainer, t => t.HighlightBlockCode },
         { MarkdownName.LinkRef       , t => t.HighlightLink }
       };
    public static readonly Dictionary<MarkdownName, FuncHighlight> InlineHighlighter =
       new Dictionary<MarkdownName, FuncHighlight> {
         { MarkdownName.CodeInline  , t => t.HighlightInlineCode },
         { MarkdownName.Emphasis    , t => t.HighlightEmphasis },
         { MarkdownName.BoldEm2     , t => t.HighlightStrongEmphasis },
         { MarkdownName.Strikethrough,t => t.HighlightStrikethrough },
         { MarkdownName.Insert      , t => t.HighlightInsertion },
         { MarkdownName.Highlight   , t => t.HighlightMarkedText },
         { MarkdownName.Link        , t => t.HighlightLink },
         { MarkdownName.Image       , t => t.HighlightImage },
         { MarkdownName.AutoLink    , t => t.HighlightBlockCode },
         { MarkdownName.LinkDef     , t => t.HighlightLinkLabel }
       };
  }
}
