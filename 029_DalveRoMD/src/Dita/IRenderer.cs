using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD.Dita {

    /// <summary>
    /// The common contract for a renderer.
    /// </summary>
    public interface IRenderer {

        /// <summary>
        /// Render the document.
        /// </summary> 
        /// <param name="doc"></param>
        void Render(MarkdownDocument doc);

        /// <summary>
        /// Render the node.
        /// </summary> 
        /// <param name="obj"></param>
        void Render(IMarkdownObject obj);

        /// <summary>
        /// renders the children.
        /// </summary>
        /// <param name="leafBlock"></param>
        void RenderChildren(LeafBlock leafBlock);

        /// <summary>
        /// renders the children.
        /// </summary>
        /// <param name="containerBlock"></param>
        void RenderChildren(ContainerBlock containerBlock);

        /// <summary>
        /// Renders the children.
        /// </summary>
        /// <param name="containerInline"></param>
        void RenderChildren(ContainerInline containerInline);

        /// <summary>
        /// Renders the specified <paramref name="leafBlock"/> as a container of bare content,
        /// by wrapping in each line with a start element and an end element with differect value.
        /// </summary>
        void Render(LeafBlock leafBlock, DitaClass cls, Attributes atts = null);
    }
}
