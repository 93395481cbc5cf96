using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using DalveRo.MD.Dita.Model;

namespace DalveRo.MD.Dita {
    /// <summary>
    /// Represents the common contract for a topic.
    /// </summary>
    public interface IRenderContext {
        /// <summary>
        /// Gets wether the current markdown block is the first sibling block in its parent node.
        /// </summary>
        bool IsFirstInContainer { get; }

        /// <summary>
        /// Gets wether the current markdown block is the last block in its parent node.
        /// </summary>
        bool IsLastInContainer { get; }

        /// <summary>
        /// The node currently being rendered.
        /// </summary>
        IMarkdownObject CurrentNode { get;  }

        /// <summary>
        /// The level of the current heading.
        /// </summary>
        int CurrentHeaderLevel { get; set; }

        /// <summary>
        /// The current table in rendering.
        /// </summary>
        Table CurrentTableNode { get; set; }

        /// <summary>
        /// Column within CurrentTableNode that is being rendered.
        /// </summary>
        int CurrentTableColumn { get; set; }

        /// <summary>
        /// Front matter of the document being rendered, if present.
        /// </summary>
        YamlFrontMatter CurrentFrontMatter { get; set; }

        /// <summary>
        /// After use this as the shortdesc of the topic,
        /// the paragraph should be removed from the output.
        /// </summary>
        ParagraphBlock ShortDescParagraph { set; get; }

        /// <summary>
        /// Set by the inline HTML handler to the closing tag it matched. It stays set until
        /// something clears it, so a stale value from an earlier tag is seen as a match found.
        /// </summary>
        HtmlInline HtmlInlineEnd { get; set; }

        /// <summary>
        /// Starts a topic.
        /// </summary>
        /// <param name="id">prefix id</param>
        void StartTopic(string id = null);

        /// <summary>
        /// Ends the topic.
        /// </summary>
        void EndTopic();

        /// <summary>
        /// Starts a unlabled section.
        /// </summary>
        /// <returns></returns>
        bool StartSection();

        /// <summary>
        /// Ends the current sectioon.
        /// </summary>
        /// <returns></returns>
        bool EndSection();

        /// <summary>
        /// Generates a id .
        /// </summary>
        /// <param name="cls">Type of the topic</param>
        /// <returns>The id</returns>
        string GenerateId(DitaClass cls);        

        /// <summary>
        /// Generates a id .
        /// </summary>
        /// <param name="content">The content of the topic</param>
        /// <param name="id">prefix id</param>
        /// <returns>The id</returns>
        string GenerateId(string content, string id = null);

        /// <summary>
        /// Generates a topic id .
        /// </summary>
        /// <param name="content">The content of the topic</param>
        /// <param name="id">prefix id</param>
        /// <returns>The id</returns>
        string GenerateTopicId(string content, string id = null);
    }
}
