using Markdig;
using Markdig.Extensions.EmphasisExtras;
using Markdig.Syntax;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalveRo.SPO.Command.Transfer
{
    internal sealed class MarkdigDoc
    {
        static MarkdigDoc()
        {
            const EmphasisExtraOptions emphasis = EmphasisExtraOptions.Default
                                                | EmphasisExtraOptions.Strikethrough
                                                | EmphasisExtraOptions.Subscript
                                                | EmphasisExtraOptions.Superscript
                                                | EmphasisExtraOptions.Inserted
                                                | EmphasisExtraOptions.Marked;
            var builder = new MarkdownPipelineBuilder()
                .UseAbbreviations()
                .UseAutoLinks()
                .UseCitations()
                .UseCustomContainers()
                .UseDefinitionLists()
                .UseDiagrams()
                .UseEmphasisExtras(emphasis)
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
            // Precise source locations keep exact spans on parsed nodes, so positions can be
            // mapped back to the original text.
            builder.PreciseSourceLocation = true;  //we're configuring

            Pipeline = builder.Build();          //building the pipeline

            // Fallback pipeline with as few extensions as possible, used only when the full
            // pipeline throws.
            var safebuilder = new MarkdownPipelineBuilder()
                .UsePragmaLines()
                .UseGenericAttributes();
            safebuilder.PreciseSourceLocation = true;  //we're configuring  

            SafePipeline = safebuilder.Build();          //building the pipeline
        }

        public static MarkdigDoc Parse(string filepath, bool autoId = true)
        {
            // Reads the whole file into memory; I/O errors are not caught here, unlike parse
            // errors.
            var text = File.ReadAllText(filepath);
            return ParseString(text, autoId);
        }

        public static MarkdigDoc ParseString(string text, bool autoId = true)
        {
            var doc = _Parse(text);
            return new MarkdigDoc(doc);
        }

        /// <summary>
        /// Both pipelines are assigned only in the static constructor, so they exist before any
        /// parse runs.
        /// </summary>
        public static MarkdownPipeline Pipeline { get; private set; }

        public static MarkdownPipeline SafePipeline { get; private set; }

        private static MarkdownDocument _Parse(string text)
        {
            try
            {
                return Markdown.Parse(text, Pipeline);
            }
            catch (Exception)
            {
                try
                {
                    var doc = Markdown.Parse(text, SafePipeline);
                    // The document span is set to cover the whole text; for a 10-character text it
                    // runs from 0 to 9.
                    doc.Span = new SourceSpan(0, text.Length - 1);
                    return doc;
                }
                catch (Exception)
                {
                    // Returning an empty document instead of throwing means callers always get a
                    // MarkdigDoc, possibly with no content.
                    return new MarkdownDocument();
                }
            }
        }

        public MarkdigDoc(MarkdownDocument doc) => Document = doc;

        public MarkdownDocument Document { get; }

        public IEnumerable<MarkdownObject> Descendants() => Document.Descendants();

        public IEnumerable<Block> DescendantBlocks() => Document.Descendants<Block>();
    }
}
