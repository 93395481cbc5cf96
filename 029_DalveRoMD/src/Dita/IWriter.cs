using Markdig.Helpers;
using Markdig.Syntax;

namespace DalveRo.MD.Dita {

    /// <summary>
    /// Represents the common contract for a DITA topic writer.
    /// </summary>
    public interface IWriter
    {
        /// <summary>
        /// Flushes this topic writer.
        /// </summary>
        void Flush();

        /// <summary>
        /// Resets this topic writer.
        /// </summary>
        void Reset();

        /// <summary>
        /// Pushes an indent.
        /// </summary>
        /// <param name="indent">The indent to be pushed.</param>
        /// <returns>This topic writer.</returns>
        IWriter PushIndent(string indent);

        /// <summary>
        /// Pops an indent.
        /// </summary>
        /// <returns>This topic writer.</returns>
        IWriter PopIndent();

        /// <summary>
        /// Starts an element.
        /// </summary>
        /// <param name="cls">The element to be started.</param>
        /// <param name="atts"></param>
        /// <returns>This topic writer.</returns>
        IWriter StartElement(DitaClass cls, Attributes atts = null);

        /// <summary>
        /// Starts an element.
        /// </summary>
        /// <param name="name">The element to be started.</param>
        /// <param name="atts"></param>
        /// <returns></returns>
        IWriter StartElement(string name, Attributes atts = null);

        /// <summary>
        /// Writes an attribute.
        /// </summary>
        /// <param name="atts">The attribute to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter Write(Attributes atts);

        /// <summary>
        /// Writes a comment.
        /// </summary>
        /// <param name="content">The comment to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteComment(string content);

        /// <summary>
        /// Write a cdata section.
        /// </summary>
        /// <param name="content">The cdata section content to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteCDATA(string content);

        /// <summary>
        /// Ends an element.
        /// </summary>
        /// <returns>This topic writer.</returns>
        IWriter EndElement();

        /// <summary>
        /// Ends elements.
        /// </summary>
        /// <returns>This topic writer.</returns>
        IWriter EndElements();

        /// <summary>
        /// Writes the given content.
        /// </summary>
        /// <param name="content">The content to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter Write(string content);

        /// <summary>
        /// Writes the given character.
        /// </summary>
        /// <param name="c">The character to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter Write(char c);

        /// <summary>
        /// Writes the given string slice.
        /// </summary>
        /// <param name="slice">The string slice to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter Write(ref StringSlice slice);

        /// <summary>
        /// Writes the given string slice.
        /// </summary>
        /// <param name="slice">The string slice to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter Write(StringSlice slice);

        /// <summary>
        /// Same as <see cref="Write(string)"/> but escapes the content.
        /// </summary>
        /// <param name="content">The content to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteEscape(string content);

        /// <summary>
        /// Same as <see cref="Write(ref StringSlice)"/> but escapes the content.
        /// </summary>
        /// <param name="slice">The characters to be written.</param>
        /// <param name="softEscape"></param>
        /// <returns>This topic writer.</returns>
        IWriter WriteEscape(ref StringSlice slice, bool softEscape = false);

        /// <summary>
        /// Same as <see cref="Write(StringSlice)"/> but escapes the content.
        /// </summary>
        /// <param name="slice">The characters to be written.</param>
        /// <param name="softEscape"></param>
        /// <returns>This topic writer.</returns>
        IWriter WriteEscape(StringSlice slice, bool softEscape = false);

        /// <summary>
        /// Ensures that start at a new line.
        /// </summary>
        /// <returns>This topic writer.</returns>
        IWriter EnsureLine();

        /// <summary>
        /// Writes the given content and ensures that end at a new line.
        /// </summary>
        /// <param name="content">The content to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteLine(string content);

        /// <summary>
        /// Writes the given leaf block.
        /// </summary>
        /// <param name="leafBlock">The leaf block to be written.</param>
        /// <param name="writeEndOfLines"></param>
        /// <param name="escape"></param>
        /// <param name="softEscape"></param>
        /// <returns>This topic writer.</returns>
        IWriter WriteLeafRawLines(LeafBlock leafBlock, bool writeEndOfLines, bool escape, bool softEscape);

        /// <summary>
        /// Write the html tag as is.
        /// </summary>
        /// <param name="html">The html to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteHtmlDita(string html);

        /// <summary>
        /// Write the escaped html tag.
        /// </summary>
        /// <param name="html">The html to be written.</param>
        /// <returns>This topic writer.</returns>
        IWriter WriteHtml(string html);
    }
}
