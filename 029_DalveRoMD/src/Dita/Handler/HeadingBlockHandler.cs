/*
 * Turns each Markdown heading into DITA structure. A heading either opens a nested <topic> (title,
 * optional shortdesc and prolog, then a body left open) or, when it qualifies as a section, a
 * section element inside the current body. Validation runs first and throws a DitaException before
 * anything is written. Nesting is tracked through the render context: CurrentHeaderLevel holds the
 * level of the innermost open topic, and the section calls record whether a section is open. The
 * body and topics stay open for the following blocks and are closed when a later heading arrives
 * at the same or a shallower level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using DalveRo.MD.Dita.Model;
namespace DalveRo.MD.Dita.Handler
{
    internal sealed class HeadingBlockHandler : IHandler
    {
        public Type ObjectType => Types.HeadingBlock;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var heading = obj as HeadingBlock;
            if (heading == null)
            {
                return;
            }
            // _Check runs before _Write so that a rejected heading leaves no half-written elements
            // behind.
            _Check(options, context, heading);
            _Write(renderer, options, context, writer, heading);
        }

        private void _Check(RenderOptions options, IRenderContext context, HeadingBlock heading)
        {
            var useLwDita = options.UseLwDita;
            var curLevel = heading.Level;
            if (useLwDita)
            {
                // Lightweight DITA accepts only levels 1 and 2, so a level 3 heading throws here.
                if (curLevel > 2)
                {
                    throw new DitaException(string.Format(Nls.Dita_LwData_Header_Level_NotSupported, curLevel, MarkdigExtensions.GetText(heading)));
                }
            }

            // A heading may go at most one level deeper than the open topic; e.g. with
            // CurrentHeaderLevel 1, a level 2 heading passes and a level 3 heading throws.
            if (curLevel > context.CurrentHeaderLevel + 1)
            {
                throw new DitaException(string.Format(Nls.Dita_Dita_Header_Gap, context.CurrentHeaderLevel, curLevel, MarkdigExtensions.GetText(heading)));
            }
        }

        private void _Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, HeadingBlock heading)
        {
            var useLwDita = options.UseLwDita;
            var curLevel = heading.Level;
            var htmlAtts = heading.GetAttributes();
            var headerText = MarkdigExtensions.GetText(heading);
            var prevLevel = context.CurrentHeaderLevel;
            var frontMatter = context.CurrentFrontMatter;
            // An id from the front matter takes precedence over one given in the heading's
            // attribute block.
            var id = frontMatter?.Id ?? htmlAtts?.Id;
            // The shared empty list stands in when the heading has no classes, so later code can
            // iterate without null checks; it must never be modified.
            var headerClasses = htmlAtts?.Classes ?? EmptyClasses;

            // Terminate previous section if any
            if (context.EndSection())
            {
                // Any open section is closed before anything else, because a new heading ends it
                // whether it becomes a section or a topic.
                writer.EndElement();
            }

            var isStartSection = false;
            DitaClass sectionCls = null;

            if (useLwDita)
            {
                // In lightweight dita, we only support two levels of headers.
                // level 1, or topic
                // level 2, or section
                if (curLevel == 2)
                {
                    // Level 2 becomes a section; level 1 falls through to the topic path below,
                    // since higher levels were already rejected by _Check.
                    isStartSection = true;
                    sectionCls = Constants.TOPIC_SECTION;
                }
                else
                {
                    context.EndSection();
                }
            }
            else
            {
                // In dita, we try to find section structure, any other headers are rendered as is.
                sectionCls = _GetSectionClass(headerClasses, DitaConstants.SECTIONS);
                if (sectionCls != null)
                {
                    isStartSection = true;
                }
                else
                {
                    // Terminate previous section if any
                    context.EndSection();
                }
            }

            if (isStartSection && sectionCls != null)
            {
                // A section must be deeper than the open topic; e.g. with a level 2 topic open, a
                // level 2 heading carrying a section class throws.
                if (curLevel <= prevLevel)
                {
                    throw new DitaException(string.Format(Nls.Dita_Header_Reversed, curLevel, prevLevel, headerText));
                }

                // Start a section
                var atts = new AttributesBuilder();
                // GenerateId gets both the heading text and the explicit id; when it returns null,
                // no id attribute is written.
                var sectionId = context.GenerateId(headerText, id);
                if (sectionId != null)
                {
                    atts.Add("id", sectionId);
                }
                if (!useLwDita)
                {
                    // Classes that did not select the section are kept as outputclass; e.g. if
                    // only "a" is a section key, classes "a b c" give outputclass "b c".
                    var unusedClasses = new HashSet<string>(headerClasses).Except(DitaConstants.SECTIONS.Keys).ToArray();
                    if (unusedClasses.Count() > 0)
                    {
                        atts.Add("outputclass", string.Join(" ", unusedClasses));
                    }
                }
                writer.StartElement(sectionCls, atts.Build());
                context.StartSection();

                // Write title
                _WriteTitle(renderer, writer, heading);
                // Returning here leaves CurrentHeaderLevel untouched, so a section never changes
                // topic nesting and the next heading is checked against the enclosing topic.
                return;
            }

            // Close the current body and the topics at this level or deeper
            if (prevLevel > 0)
            {
                // The previous topic's body is still open and must be closed first, because a
                // following sibling or child topic sits after the body, not inside it.
                writer.EndElement();
            }
            // One topic is closed per level from prevLevel down to curLevel; e.g. prevLevel 3 and
            // curLevel 2 close the level 3 and level 2 topics, leaving the new topic inside the
            // level 1 topic. When curLevel is deeper, nothing is closed and the new topic nests in
            // the current one.
            while (curLevel <= prevLevel)
            {
                writer.EndElement();
                --prevLevel;
            }

            context.CurrentHeaderLevel = curLevel;

            // Start new topic
            var topicAtts = new AttributesBuilder();
            // Topics take their id from GenerateTopicId rather than GenerateId; a null result
            // omits the id attribute.
            var topicId = context.GenerateTopicId(headerText, id);
            if (topicId != null)
            {
                topicAtts.Add("id", topicId);
            }
            if (!useLwDita && headerClasses.Count > 0)
            {
                // Unlike sections, all heading classes pass into outputclass, and this happens
                // only in full DITA.
                topicAtts.Add("outputclass", string.Join(" ", headerClasses));
            }
            writer.StartElement(Constants.TOPIC_TOPIC, topicAtts.Build());

            // Write title, shortdesc, prolog and body.
            _WriteTitle(renderer, writer, heading);

            // Write shortdesc
            if (options.UseShortDescParagraph )
            {
                // Only the block right after the heading qualifies, and only if it is a paragraph;
                // after being written as shortdesc it is recorded in the context as
                // ShortDescParagraph.
                var para = MarkdigExtensions.FindNextBlock(heading) as ParagraphBlock;
                if (para != null)
                {
                    _WriteShortDesc(renderer, writer, para);
                    context.ShortDescParagraph = para;
                }
            }

            // Write prolog
            if (curLevel == 1 && frontMatter != null)
            {
                // Front matter is written as a prolog only for a level 1 topic, after the title
                // and shortdesc; the body element opened next is then left open for the following
                // blocks.
                _WriteProlog(options, writer, frontMatter);
            }

            // Write body
            writer.StartElement(Constants.TOPIC_BODY, null);
        }

        private static readonly List<string> EmptyClasses = new List<string>();

        /// <summary>
        /// Returns the first match in the order of clsNames, not of the dictionary, and null when
        /// there are no class names or no match.
        /// </summary>
        private DitaClass _GetSectionClass(IEnumerable<string> clsNames, IDictionary<string, DitaClass> sections)
        {
            if (clsNames == null)
            {
                return null;
            }
            foreach (var name in clsNames)
            {
                if (sections.ContainsKey(name))
                {
                    return sections[name];
                }
            }
            return null;
        }

        static private void _WriteTitle(IRenderer renderer, IWriter writer, LeafBlock heading)
        {
            writer.StartElement(Constants.TOPIC_TITLE, null);
            renderer.RenderChildren(heading);
            writer.EndElement();
        }

        static private void _WriteShortDesc(IRenderer renderer, IWriter writer, LeafBlock paragraph)
        {
            writer.StartElement(Constants.TOPIC_SHORTDESC, null);
            renderer.RenderChildren(paragraph);
            writer.EndElement();
        }

        static private void _WriteProlog(RenderOptions options, IWriter writer, YamlFrontMatter frontMatter)
        {
            writer.StartElement(Constants.TOPIC_PROLOG, null);
            frontMatter.Render(options, writer);
            writer.EndElement();
        }
    }
}
