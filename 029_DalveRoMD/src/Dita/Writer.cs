/*
 * Writes DITA XML text to a TextWriter, tracking line starts for indentation and a stack of open
 * tags so EndElement can close them by name. Text goes through Write or WriteEscape, and both emit
 * the pending indent at the start of each line. StartElement pushes the tag and EndElement pops
 * it, so callers must pair them. Raw HTML is either turned into DITA by an XSLT stylesheet loaded
 * at construction or embedded as CDATA inside a foreign element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Markdig.Helpers;
using Markdig.Syntax;
using HtmlAgilityPack;
using System.Xml.Xsl;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD.Dita
{
    internal sealed class Writer : IWriter
    {
        /// <summary>
        /// Indent strings stacked by PushIndent; all of them are written, in order, at the start of
        /// each line.
        /// </summary>
        private readonly IList<string> fIndents = new List<string>();
        private readonly TextWriter fWriter;
        /// <summary>
        /// Scratch buffer for writing parts of a string; it is replaced by another array when a
        /// part is longer than it.
        /// </summary>
        private char[] fBuffer = new char[1024];
        private readonly IResolver fResolver;
        private readonly Stack<string> fTags = new Stack<string>();
        private readonly RenderOptions fOptions;
        private XslCompiledTransform fXsl;

        /// <summary>
        /// True when the next write starts a new line and must first emit the indents; it starts
        /// true so the first line is indented as well.
        /// </summary>
        private bool fLineBefore = true;

        public Writer(TextWriter writer, IResolver resolver, RenderOptions options)
        {
            fWriter = writer;
            fResolver = resolver;
            fOptions = options;
            // Line endings are fixed to "\n" whatever the platform default is.
            fWriter.NewLine = "\n";

            _Initialize();
        }

        private void _Initialize()
        {
            fXsl = new XslCompiledTransform();
            // The stylesheet at Html2DitaXsl is compiled once per Writer, with script blocks
            // allowed and the XSLT document() function disabled; a load failure throws from the
            // constructor.
            var settings = new XsltSettings(enableDocumentFunction: false, enableScript: true);
            var reader = new XmlTextReader(fOptions.Html2DitaXsl);
            fXsl.Load(reader, settings, null);
        }

        public void Flush()
        {
            fWriter.Flush();
        }

        public void Reset()
        {
            var stringWriter = fWriter as StringWriter;
            if (stringWriter != null)
            {
                // Only a StringWriter can be emptied, by truncating its builder; the line-start
                // flag and indents are reset along with it.
                stringWriter.GetStringBuilder().Length = 0;
            }
            else
            {
                throw new InvalidOperationException("Cannot reset writer.");
            }

            fLineBefore = true;
            fIndents.Clear();
        }

        #region Indent

        public IWriter PushIndent(string indent)
        {
            if (indent == null)
            {
                throw new ArgumentNullException(nameof(indent));
            }

            fIndents.Add(indent);
            return this;
        }

        public IWriter PopIndent()
        {
            // Popping with no indent left throws rather than quietly ignoring an unbalanced call.
            if (fIndents.Count == 0)
            {
                throw new InvalidOperationException("No indents existed.");
            }

            fIndents.RemoveAt(fIndents.Count - 1);
            return this;
        }

        private void _WriteIndent()
        {
            if (fLineBefore)
            {
                // Indents are emitted once per line, because the flag is cleared before they are
                // written.
                fLineBefore = false;
                foreach (var indent in fIndents)
                {
                    fWriter.Write(indent);
                }
            }
        }

        #endregion

        #region Write 

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter Write(string content)
        {
            _WriteIndent();
            // A string ending in a newline still leaves fLineBefore false, so only WriteLine or
            // Write('\n') make the next write indent.
            fLineBefore = false;
            fWriter.Write(content);
            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter Write(char c)
        {
            _WriteIndent();
            // Writing '\n' marks a line start, so the next write is indented.
            fLineBefore = c == '\n';
            fWriter.Write(c);
            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter Write(ref StringSlice slice)
        {
            // A slice whose Start is past End is empty and writes nothing, not even the indent.
            if (slice.Start > slice.End)
            {
                return this;
            }
            return _Write(slice.Text, slice.Start, slice.Length);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter Write(StringSlice slice) => Write(ref slice);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IWriter _Write(string content, int offset, int length)
        {
            if (content == null)
            {
                return this;
            }

            _WriteIndent();

            fLineBefore = false;
            // There are three paths. The whole string is written directly. A part longer than the
            // buffer turns the buffer into a copy of the whole string, which is written from
            // offset. Otherwise the part is copied to the buffer's start. E.g. offset 10 and
            // length 2000 with a 1024-char buffer take the second path.
            if (offset == 0 && content.Length == length)
            {
                fWriter.Write(content);
            }
            else if (length > fBuffer.Length)
            {
                fBuffer = content.ToCharArray();
                fWriter.Write(fBuffer, offset, length);
            }
            else
            {
                content.CopyTo(offset, fBuffer, 0, length);
                fWriter.Write(fBuffer, 0, length);
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter WriteEscape(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return this;
            }
            return WriteEscape(content, 0, content.Length);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter WriteEscape(ref StringSlice slice, bool softEscape)
        {
            if (slice.Start > slice.End)
            {
                return this;
            }
            return WriteEscape(slice.Text, slice.Start, slice.Length, softEscape);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter WriteEscape(StringSlice slice, bool softEscape) => WriteEscape(ref slice, softEscape);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IWriter WriteEscape(string content, int offset, int length, bool softEscape = false)
        {
            if (string.IsNullOrEmpty(content) || length == 0)
            {
                return this;
            }

            var end = offset + length;
            var previousOffset = offset;
            // Scans for special characters, writing the run before each one and then its entity;
            // e.g. "a<b" writes "a", "&lt;", then "b". When EnableHtmlEscape is off, the special
            // character itself is not written. With softEscape, '>' and '"' stay in the run and
            // are written as they are.
            while (offset < end)
            {
                switch (content[offset])
                {
                    case '<':
                        _Write(content, previousOffset, offset - previousOffset);
                        if (fOptions.EnableHtmlEscape)
                        {
                            Write("&lt;");
                        }
                        previousOffset = offset + 1;
                        break;
                    case '>':
                        if (!softEscape)
                        {
                            _Write(content, previousOffset, offset - previousOffset);
                            if (fOptions.EnableHtmlEscape)
                            {
                                Write("&gt;");
                            }
                            previousOffset = offset + 1;
                        }
                        break;
                    case '&':
                        _Write(content, previousOffset, offset - previousOffset);
                        if (fOptions.EnableHtmlEscape)
                        {
                            Write("&amp;");
                        }
                        previousOffset = offset + 1;
                        break;
                    case '"':
                        if (!softEscape)
                        {
                            _Write(content, previousOffset, offset - previousOffset);
                            if (fOptions.EnableHtmlEscape)
                            {
                                Write("&quot;");
                            }
                            previousOffset = offset + 1;
                        }
                        break;
                }
                offset++;
            }
            _Write(content, previousOffset, end - previousOffset);
            return this;
        }
        #endregion

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter EnsureLine()
        {
            // A newline is written only when the last output did not end a line, so repeated calls
            // add no blank lines.
            if (!fLineBefore)
            {
                WriteLine(null);
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IWriter WriteLine(string content = null)
        {
            // The indent is written first, so an otherwise empty line still carries the indents.
            _WriteIndent();
            if (content == null)
            {
                fWriter.WriteLine();
            }
            else
            {
                fWriter.WriteLine(content);
            }

            fLineBefore = true;
            return this;
        }

        #region Element

        public IWriter StartElement(DitaClass cls, Attributes atts) => StartElement(cls.LocalName, atts);

        public IWriter StartElement(string name, Attributes atts)
        {
            fTags.Push(name);
            // The tag name is written unescaped, with the attributes placed between the name and
            // '>'.
            Write("<").Write(name).Write(atts).Write(">");
            return this;
        }

        public IWriter Write(Attributes atts)
        {
            if (atts == null || atts.Count() == 0)
            {
                return this;
            }

            foreach (var att in atts)
            {
                Write(" ").Write(att.Name);
                Write("=");
                // Values are escaped with softEscape off, so quotes are handled like '<' and '&';
                // a null value becomes an empty string.
                Write("\"").WriteEscape(att.Value ?? "").Write("\"");
            }

            return this;
        }

        public IWriter WriteComment(string content)
        {
            Write("<!-- ").Write(content).Write(" -->");
            return this;
        }

        public IWriter WriteCDATA(string content)
        {
            Write("<![CDATA[ ").Write(content).Write(" ]]>");
            return this;
        }

        public IWriter EndElement()
        {
            // With no open tag this does nothing, so an extra call writes no stray closing tag.
            if (fTags.Count > 0)
            {
                var tag = fTags.Peek();
                fTags.Pop();
                Write("</").Write(tag).Write(">");
            }
            return this;
        }

        public IWriter EndElements()
        {
            // Closes every open element from the innermost outward, then flushes the underlying
            // writer.
            while (fTags.Count > 0)
            {
                EndElement();
            }
            Flush();
            return this;
        }

        #endregion

        public IWriter WriteLeafRawLines(LeafBlock leafBlock, bool writeEndOfLines, bool escape, bool softEscape = false)
        {
            if (leafBlock == null)
            {
                throw new ArgumentNullException(nameof(leafBlock));
            }

            if (leafBlock.Lines.Lines != null)
            {
                var lines = leafBlock.Lines;
                var slices = lines.Lines;
                for (var i = 0; i < lines.Count; i++)
                {
                    // With writeEndOfLines off, a newline goes only between lines; with it on,
                    // after every line. E.g. three lines give "L1\nL2\nL3" or "L1\nL2\nL3\n".
                    if (!writeEndOfLines && i > 0)
                    {
                        WriteLine();
                    }

                    if (escape)
                    {
                        WriteEscape(ref slices[i].Slice, softEscape);
                    }
                    else
                    {
                        Write(ref slices[i].Slice);
                    }

                    if (writeEndOfLines)
                    {
                        WriteLine();
                    }
                }
            }

            return this;
        }

        #region Html

        public IWriter WriteHtmlDita(string html)
        {
            // If conversion throws, the exception is logged; if it yields an empty string, the
            // code falls through. In both cases the HTML is embedded raw by WriteHtml.
            if (fOptions.UseHtml2Dita)
            {
                try
                {
                    var content = _ConvertHtml2Dita(html);
                    if (_WriteDita(content))
                    {
                        return this;
                    }
                }
                catch (Exception ex)
                {
                    Notify.Log(ex);
                }
            }
            WriteHtml(html);
            return this;
        }

        public IWriter WriteHtml(string html)
        {
            if (html == null)
            {
                return this;
            }

            // The HTML goes as CDATA inside a foreign element marked outputclass html-embed, so it
            // is kept verbatim rather than read as DITA markup.
            var atts = new AttributesBuilder()
                .Add("outputclass", "html-embed")
                .Build();
            StartElement(Constants.TOPIC_FOREIGN, atts);
            WriteCDATA(html);
            EndElement();
            return this;
        }


        private StringWriter _ConvertHtml2Dita(string html)
        {
            var doc = new HtmlDocument();
            // The fragment is wrapped in html and body elements before parsing, so the stylesheet
            // always sees them as its ancestors.
            doc.LoadHtml("<html><body>" + html + "</body></html>");

            var sw = new StringWriter();

            // Fragment conformance lets the output hold several top-level nodes or bare text, with
            // no XML declaration.
            var settings = new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment
            };

            var writer = XmlWriter.Create(sw, settings);

            fXsl.Transform(doc, null, writer, null);
            return sw;
        }

        private bool _WriteDita(StringWriter output)
        {
            var content = output.ToString();
            if (!content.HasValue())
            {
                return false;
            }

            // With EmbedHtmlDita on, the converted DITA goes straight into the output; otherwise
            // it is embedded as CDATA just like raw HTML.
            if (fOptions.EmbedHtmlDita)
            {
                Write(content);
            }
            else
            {
                WriteHtml(content);
            }
            return true;

        }

        #endregion
    }
}
