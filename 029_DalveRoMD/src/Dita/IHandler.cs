using Markdig.Syntax;
using System;

namespace DalveRo.MD.Dita {

    /// <summary>
    /// Represents the common contract for a renderer.
    /// </summary>
    public interface IHandler
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        Type ObjectType { get; }

        /// <summary>
        /// Writes the specified object in the given writer.
        /// </summary>
        /// <param name="renderer"></param>
        /// <param name="options"></param>
        /// <param name="context"></param>
        /// <param name="writer"></param>
        /// <param name="obj">The object to write.</param>
        void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj);
    }
}
