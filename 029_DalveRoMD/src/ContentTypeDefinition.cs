/*
 * Holds a self-typed content-type property and a list of Markdown file extensions split from one
 * pipe-separated string.
 */
using System;

namespace DalveRo.MD
{
    public class ContentTypeDefinition
    {
        public ContentTypeDefinition MarkdownContentType { get; set; }

        public static string[] MarkdownExtensions = ".markdown|.md|.mdown|.mdwn|.mkd|.mkdn|.mmd|.rst".Split('|');
    }
}
