/*
 * Wraps one parsed Markdig document and answers the editor's questions about it. Parse runs the
 * full extension pipeline. If parsing throws, it falls back to a minimal pipeline and then to an
 * empty document, and by default it gives each object except YAML front matter an id. The
 * resulting tree, held in fDoc, is read by rendering, link validation, id and list lookups by
 * position, and the range queries, which turn the objects at a selection into RangeContext or
 * RangeContent items. Spans are source character offsets; Span.End is inclusive, while the items
 * built here use Start plus Length as an exclusive end.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Markdig;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.EmphasisExtras;
using Markdig.Parsers;
using Markdig.Renderers;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD
{
    /// <summary>
    /// An abstraction of Markdig
    /// </summary>
    public sealed class MarkdigDoc
    {
        /// <summary>
        /// Each call takes the next value of the static counter as its Version, so later parses
        /// carry higher numbers, starting from 0. With autoId false no ids are stored, and
        /// FindObjectWithId returns positions whose Id is null.
        /// </summary>
        public static MarkdigDoc Parse(string text, bool autoId = true)
        {
            var doc = new MarkdigDoc(_Parse(text)) { Version = sVersion++ };
            if (autoId)
            {
                doc.MarkWithId();
            }
            return doc;
        }

        static MarkdigDoc()
        {
            var builder = new MarkdownPipelineBuilder()
                .UseAbbreviations()
                .UseAutoLinks()
                .UseCitations()
                .UseCustomContainers()
                .UseDefinitionLists()
                .UseDiagrams()
                .UseEmphasisExtras(EmphasisExtraOptions.Default)
                .UseFigures()
                .UseFooters()
                .UseFootnotes()
                .UseGenericAttributes()
                .UseGridTables()
                .UseMediaLinks()
                .UseMathematics()
                .UseListExtras()
                .UsePipeTables()
                .UseTaskLists()
                .UseYamlFrontMatter()
                .UseGenericAttributes();
            builder.PreciseSourceLocation = true;
            Pipeline = builder.Build();

            var safeBuilder = new MarkdownPipelineBuilder()
                .UsePragmaLines()
                .UseGenericAttributes();
            safeBuilder.PreciseSourceLocation = true;
            SafePipeline = safeBuilder.Build();
        }

        public static MarkdownPipeline Pipeline { get; private set; }
        public static MarkdownPipeline SafePipeline { get; private set; }

        /// <summary>
        /// Never returns null. When the full pipeline throws, the exception is logged and the text
        /// is reparsed with SafePipeline; if that throws too, an empty document is used. In both
        /// fallback cases the document span is stretched over the whole text. The first exception
        /// is attached to the document, and Validate later reports it as a fatal MK0000 error.
        /// </summary>
        private static MarkdownDocument _Parse(string text)
        {
            MarkdownDocument doc;
            try
            {
                doc = Markdig.Markdown.Parse(text, Pipeline);
            }
            catch (Exception ex)
            {
                Notify.Log(ex);
                try
                {
                    doc = Markdig.Markdown.Parse(text, SafePipeline);
                }
                catch (Exception safeEx)
                {
                    Notify.Log(safeEx);
                    doc = new MarkdownDocument();
                }
                doc.Span = new Markdig.Syntax.SourceSpan(0, text.Length - 1);
                MarkdigExtensions.SetAttachedException(doc, ex);
            }

            return doc;
        }

        public IEnumerable<MarkdownObject> Descendants()
        {
            return fDoc.Descendants();
        }

        public IEnumerable<Block> DescendantBlocks()
        {
            return fDoc.Descendants<Block>();
        }

        #region Public
        /// <summary>
        /// Key under which each object's id string is stored with SetData and read back with
        /// GetData.
        /// </summary>
        const string ID = "__mid__";
        /// <summary>
        /// Shared by all instances and supplies the Version values.
        /// </summary>
        private static int sVersion=0;
        MarkdownDocument fDoc;

        public MarkdigDoc(MarkdownDocument doc)
        {
            fDoc = doc;
        }

        public int Version { get; private set; }
        /// <summary>
        /// Numbers objects in the order Descendants yields them and starts again at 1 on every
        /// call. Skipped YAML objects take no number, but objects that already have an Id still use
        /// one up. For example, with front matter, a paragraph and its text, the paragraph gets __1
        /// and the text __2.
        /// </summary>
        public void MarkWithId()
        {
            int idg = 0;
            foreach (var obj in fDoc.Descendants())
            {
                if (_CanSetId(obj))
                {
                    _SetId(obj, ++idg);
                }
            }
        }

        private bool _CanSetId(MarkdownObject obj)
        {
            // Yaml
            if (obj is Markdig.Extensions.Yaml.YamlFrontMatterBlock)  { return false; }
            return true;
        }

        /// <summary>
        /// GetAttributes returns the object's HTML attributes and creates them when absent, so an
        /// Id assigned here also appears as the id in rendered HTML. An Id already present, for
        /// example from generic attributes, is kept and copied into the data slot.
        /// </summary>
        private void _SetId(MarkdownObject obj, int id)
        {
            var attrs = obj.GetAttributes();
            if (attrs.Id == null)
            {
                attrs.Id = "__" + id;
            }
            if (attrs.Id is string)
            {
                obj.SetData(ID, attrs.Id);
            }
        }

        /// <summary>
        /// Clears the caller's writer first so that the returned string holds only this render.
        /// Pipeline.Setup installs the extension renderers that match the parse pipeline.
        /// UseNonAsciiNoEscape writes non-ASCII characters as they are instead of escaping them.
        /// </summary>
        public string Render(StringWriter writer)
        {
            writer.GetStringBuilder().Clear();
            var renderer = new HtmlRenderer(writer);
            Pipeline.Setup(renderer);
            renderer.UseNonAsciiNoEscape = true;
            renderer.Render(fDoc);
            writer.Flush();
            return writer.ToString();
        }

        public IEnumerable<Error> Validate(string file)
        {
            var links = fDoc.Descendants().OfType<LinkInline>();

            var ex = MarkdigExtensions.GetAttachedException(fDoc);
            if (ex != null)
            {
                yield return new Error
                {
                    File = file,
                    Message = "Unexpected error occurred while parsing. Please log an issue to https://tracker.example/markdown-editor/issues Reason: " + ex,
                    Line = 0,
                    Column = 0,
                    ErrorCode = "MK0000",
                    Fatal = true,
                    Span = new Span(fDoc.Span.Start, fDoc.Span.Length),
                };
            }

            foreach (var link in links)
            {
                if (!_IsUrlValid(file, link.Url))
                {
                    yield return LinkError.Create(file, link);
                }
            }
        }

        /// <summary>
        /// Walks from the innermost block at pos up through its parents and returns the first
        /// ListBlock whose span reaches pos. The result is an anonymous object holding the list
        /// start, its length and the start offset of each ListItemBlock child, typed as dynamic
        /// because anonymous types can't be named in a signature. Returns null when pos lies in no
        /// list.
        /// </summary>
        public dynamic FindContainingList(int pos)
        {
            for (Block block = fDoc.FindBlockAtPosition(pos); block != null; block = block.Parent)
            {
                var list = block as ListBlock;
                if (list != null)
                {
                    var posEnd = list.Span.End;
                    if (pos <= posEnd)
                    {
                        var childPos = (from child in list where child is ListItemBlock
                                        select child.Span.Start).ToArray();
                        return new {
                            Pos = list.Span.Start,
                            Length = list.Span.Length,
                            ChildPos = childPos
                        };
                    }
                }
            }
            return null;
        }
        #endregion

        #region Checking links
        /// <summary>
        /// Only relative file links are checked on disk. Empty values, anything containing a scheme
        /// separator, root-relative paths, fragment-only links and mailto links count as valid
        /// without a check, and any backslash makes a link invalid.
        /// </summary>
        private static bool _IsUrlValid(string file, string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return true;
            }
            if (url.Contains("://") || url.StartsWith("/") || url.StartsWith("#") || url.StartsWith("mailto:"))
            {
                return true;
            }
            if (url.Contains('\\'))
            {
                return false;
            }

            // The query and then the fragment are cut off, the rest is unescaped, and the result
            // is resolved against the file's directory. For example, 'img/a%20b.png?v=2#top'
            // becomes 'img/a b.png' under that directory.
            var queryIndex = url.IndexOf('?');
            if (queryIndex > -1)
            {
                url = url.Substring(0, queryIndex);
            }

            var hashIndex = url.IndexOf('#');
            if (hashIndex > -1)
            {
                url = url.Substring(0, hashIndex);
            }

            try
            {
                var fileName = Uri.UnescapeDataString(url);
                var dir = Path.GetDirectoryName(file);
                var path = Path.Combine(dir, fileName);

                // A path with no extension also passes when a file exists at that path with any of
                // the Markdown extensions appended.
                if (File.Exists(path) ||
                    (string.IsNullOrWhiteSpace(Path.GetExtension(path)) && ContentTypeDefinition.MarkdownExtensions.Any(ext => File.Exists(path + ext))))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure while building or probing the path is logged and the link is treated
                // as valid, so such a path never produces a link error.
                Notify.Log(ex);
                return true;
            }
        }
        #endregion

        #region Find object with position
        /// <summary>
        /// Maps an editor position to a tagged object: first the block at offset, or a table row
        /// found by line number, then the id-bearing object inside it. Returns null only when no
        /// block is found. The Id can still be null when neither the block nor any of its
        /// descendants has an id.
        /// </summary>
        public ObjectPosition FindObjectWithId(int offset, int lineNumber)
        {
            var block = _FindBlock(offset, lineNumber);
            var obj = _FindObjectWithId(block);
            if (obj != null)
            {
                var id = obj.GetData(ID) as string;
                int begPos = obj.Span.Start;
                return new ObjectPosition(id, begPos);
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Inside a table the offset lookup yields the whole Table, so the block closest to the
        /// line number is used instead. It is kept only when it is a TableRow; otherwise the result
        /// is null.
        /// </summary>
        private Block _FindBlock(int offset, int lineNumber)
        {
            Block found = null;
            var blockByOffset = fDoc.FindBlockAtPosition(offset);
            if (blockByOffset is Markdig.Extensions.Tables.Table)
            {
                var closest = fDoc.FindClosestBlock(lineNumber);
                if (closest is Markdig.Extensions.Tables.TableRow)
                {
                    found = closest;
                }
            }
            else
            {
                found = blockByOffset;
            }
            return found;
        }

        /// <summary>
        /// Returns the block when it has its own id, otherwise the first descendant that has one,
        /// otherwise the block itself even without an id.
        /// </summary>
        public MarkdownObject _FindObjectWithId(Block block)
        {
            if (block == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(block.GetData(ID) as string))
            {
                foreach (var child in block.Descendants())
                {
                    if (!string.IsNullOrEmpty(child.GetData(ID) as string))
                    {
                        return child;
                    }
                }
            }
            return block;
        }
        #endregion

        #region Query Item
        /// <summary>
        /// Returns an empty context when there is no document or the selection doesn't touch the
        /// given line. Otherwise it builds the chains of objects at the selection start and at its
        /// last character, and their shared prefix, from the document down, becomes the context.
        /// </summary>
        public RangeContext QueryRangeContext(int lineBeg, int lineEnd, int begOffset, int endOffset)
        {
            var context = new RangeContext();
            if (fDoc == null) { return context; }
            if (lineEnd<begOffset || endOffset<lineBeg) { return context; }

            IEnumerable<MarkdownObject> begObjs = _AnalyzeContext(begOffset);
            if (begObjs == null) { return context; }
            IEnumerable<MarkdownObject> endObjs = begObjs;
            // The end chain is taken at endOffset - 1, the last selected character, so a selection
            // from 10 to 15 is analysed at 10 and 14. An empty selection reuses the start chain,
            // so the context is that whole chain.
            if (endOffset>begOffset)
            {
                var newPos = endOffset - 1;
                endObjs = _AnalyzeContext(newPos);
            }

            var comObjs = _GetCommonAncestors(begObjs, endObjs);
            _Setup(context, comObjs);

            return context;
        }

        /// <summary>
        /// Builds the chain from the document root down. The inlines containing pos are appended
        /// first, outermost to innermost. Then each block from the found one up to the root is
        /// inserted at the front, giving root, ..., block, outer inline, ..., innermost inline.
        /// </summary>
        private IEnumerable<MarkdownObject> _AnalyzeContext(int pos)
        {
            var objs = new List<MarkdownObject>();
            var block = fDoc.FindBlockAtPosition(pos);

            _AdjustBlock(pos, ref block);

            var leafBlock = block as LeafBlock;
            if (leafBlock != null)
            {
                _AnalyzeLeafBlockContext(leafBlock, pos, objs);
            }

            while (block!=null)
            {
                objs.Insert(0, block);
                block = block.Parent;
            }

            return objs;
        }

        /// <summary>
        /// Adjust the block which is not accurate on special cases:
        ///   - The list, list contains children list items. While in a new empty list item is the end of list.
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="block">The block which is not accurate</param>
        private static void _AdjustBlock(int pos, ref Block block)
        {
            // Only the last item of a list whose content ends before pos is moved. In that case
            // the position lies past the list, in an empty new item, and the block becomes the
            // nearest ancestor that is neither a list nor a list item, such as the document. An
            // empty item's own span stands in for its content, and with no such ancestor the block
            // is left as found.
            if (block == null) { return; }
            var listItem = block as ListItemBlock;
            if (listItem != null)
            {
                var list = block.Parent as ListBlock;
                if (list == null) { return; }
                if (block==list.LastChild)
                {
                    var lastChild = listItem.LastChild ?? block;
                    if (pos > lastChild.Span.End)
                    {
                        for (Block parent = list.Parent; parent != null; parent = parent.Parent)
                        {
                            if (!(parent is ListBlock) && !(parent is ListItemBlock))
                            {
                                block = parent;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the leaf's top-level inlines and descends into the first one that contains pos;
        /// the return value tells whether any inline matched.
        /// </summary>
        private bool _AnalyzeLeafBlockContext(LeafBlock leafBlock, int pos, ICollection<MarkdownObject> objs)
        {
            if (leafBlock == null) { return false; }
            for (var inline = leafBlock.Inline?.FirstChild; inline != null; inline = inline.NextSibling)
            {
                if (_AnalyzeInlineContext(inline, pos, objs))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the inline when it contains pos, then recurses into the first child that also
        /// contains it. Returns true whenever this inline matched, whether or not a child did.
        /// </summary>
        private bool _AnalyzeInlineContext(Inline inline, int pos, ICollection<MarkdownObject> objs)
        {
            if (inline == null) { return false; }
            if (!_HasPosition(inline, pos)) { return false; }

            objs.Add(inline);
            for (var child = (inline as ContainerInline)?.FirstChild; child != null; child = child.NextSibling)
            {
                if (_AnalyzeInlineContext(child, pos, objs))
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Can't use the built-in method Contain because the special case that the 
        /// pos is at the End position of inline
        /// </summary>
        /// <param name="obj">The object to test</param>
        /// <param name="pos">Position</param>
        /// <returns>Whether the object contains the position</returns>
        private bool _HasPosition(MarkdownObject obj, int pos)
        {
            // Start is excluded and End is included: for a span from 5 to 9, positions 6 through 9
            // match, while 5 and 10 don't.
            int begPos = obj.Span.Start;
            int endPos = obj.Span.End;
            return (begPos<pos && !(pos>endPos));
        }

        /// <summary>
        /// Compares the two chains element by element by reference and stops at the first
        /// difference, so the result is their shared prefix and is never longer than the shorter
        /// chain.
        /// </summary>
        private IEnumerable<MarkdownObject> _GetCommonAncestors(IEnumerable<MarkdownObject> begObjs, IEnumerable<MarkdownObject> endObjs)
        {
            var comObjs = new List<MarkdownObject>();
            if (begObjs == null || endObjs == null) { return comObjs; }
            var count = Math.Min(begObjs.Count(), endObjs.Count());
            for (int i=0;i<count;++i)
            {
                var beg = begObjs.ElementAt(i);
                var end = endObjs.ElementAt(i);
                if (beg != end) { break; }
                comObjs.Add(beg);
            }
            return comObjs;
        }

        /// <summary>
        /// Turns each object into a range item in chain order. The stored end is Start plus Length,
        /// one past the last character, unlike Span.End: a span starting at 4 with length 3 is
        /// stored as 4 to 7. Only blocks get the extra details, and Description holds the object's
        /// runtime type name.
        /// </summary>
        private static void _Setup(RangeContext rng, IEnumerable<MarkdownObject> objs)
        {
            foreach (var obj in objs)
            {
                var name = obj.Name();
                var beg = obj.Span.Start;
                var end = obj.Span.Start + obj.Span.Length;
                var desc = obj.GetType().Name;
                RangeItem item = null;
                if (obj is Block)
                {
                    item = new BlockItem(name, beg, end) { Description = desc };
                    _SetupDetails(obj, item);
                }
                else
                {
                    item = new InlineItem(name, beg, end) { Description = desc };
                }
                rng.Add(item);
            }
        }

        private static void _SetupDetails(MarkdownObject obj, RangeItem item)
        {
            var head = obj as HeadingBlock;
            if (head != null)
            {
                // A level-3 heading stores '### ' as its data.
                item.Data = new string('#', head.Level) + " ";
            }

            var list = obj as ListBlock;
            if (list != null)
            {
                item.Set(ListData.BulletType, list.BulletType);
                item.Set(ListData.IsOrdered, list.IsOrdered);
                item.Set(ListData.OrderedDelimiter, list.OrderedDelimiter);
            }

            var listItem = obj as ListItemBlock;
            // An item counts as a task when its first child is a leaf whose first inline is the
            // TaskList marker. The marker's start offset and its checked state are recorded along
            // with the flag.
            if (listItem != null && listItem.Count() > 0)
            {
                var leaf = listItem[0] as LeafBlock;
                if (leaf?.Inline?.FirstChild is TaskList taskList)
                {
                    item.Set(ListData.IsTask, true);
                    item.Set(ListData.TaskMarkerStart, taskList.Span.Start);
                    item.Set(ListData.Checked, taskList.Checked);
                }
            }
        }
        #endregion

        #region Query Content
        /// <summary>
        /// Collects the top-level inlines of leaf blocks that lie wholly inside the range, using an
        /// exclusive end of Start plus Length. Returns an empty result when there is no document or
        /// the range misses the line. Blocks ending before begOffset are skipped, and the loop
        /// stops at the first block that starts after endOffset, so later blocks in enumeration
        /// order are not examined.
        /// </summary>
        public RangeContent QueryRangeContent(int lineBeg, int lineEnd, int begOffset, int endOffset)
        {
            var cr = new RangeContent();

            if (fDoc==null) { return cr; }
            if (begOffset>lineEnd || endOffset<lineBeg) { return cr; }

            foreach (var block in fDoc.Descendants<Block>())
            {
                var blockBeg = block.Span.Start;
                var blockEnd = blockBeg + block.Span.Length;
                if (blockBeg> endOffset) { break; }
                if (blockEnd< begOffset) { continue; }

                var name = block.Name();

                var leaf = block as LeafBlock;
                if (leaf != null && leaf.Inline != null)
                {
                    // Enumerating the container inline yields only its direct children, so nested
                    // inlines such as text inside emphasis are not added separately.
                    foreach (var inline in leaf.Inline)
                    {
                        var begPos = inline.Span.Start;
                        var endPos = inline.Span.Start + inline.Span.Length;
                        if (begOffset <= begPos && endPos <= endOffset)
                        {
                            cr.Add(inline.Name(), begPos, endPos);
                        }
                    }
                }
            }
            return cr;
        }
        #endregion

        /// <summary>
        /// Each read walks the whole document and returns a fresh array holding the label, URL and
        /// title of every reference definition.
        /// </summary>
        public IEnumerable<LinkDefinition> LinkDefinitions
        {
            get
            {
                return fDoc.Descendants<Block>().Where(block => block.Name() == MarkdownName.ReferenceDefinition)
                    .Cast<LinkReferenceDefinition>().Select(def => new LinkDefinition() { Label = def.Label, Uri = def.Url, Title = def.Title }).ToArray();
            }
        }
    }
}
