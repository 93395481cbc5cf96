using System;
using System.IO;
using System.Xml.Linq;

namespace DalveRo.SPO.Command.Transfer
{
    /// <summary>
    /// One link found in an imported document: an XML link attribute, or a Markdown link URL with
    /// its offset in the text. The path part (before '#') is what gets resolved and replaced; the
    /// fragment is kept apart so it can be put back after the new path.
    /// </summary>
    internal sealed class LinkData
    {
        public LinkData(XElement link, string attName, string ownerPath)
            : this((string)link.Attribute(attName), ownerPath, -1)
        {
        }

        public LinkData(string value, string ownerPath, int where)
        {
            var hash = value?.IndexOf('#') ?? -1;
            Link = hash < 0 ? value : value.Substring(0, hash);
            Fragment = hash < 0 ? null : value.Substring(hash + 1);
            OwnerPath = ownerPath;
            Where = where;
        }

        /// <summary>The path part of the link as written in the document.</summary>
        public string Link { get; }

        public string UnescapedLink => Link == null ? null : Uri.UnescapeDataString(Link);

        public string Fragment { get; }

        /// <summary>The document that holds the link.</summary>
        public string OwnerPath { get; }

        /// <summary>Offset of the link in the Markdown text; -1 when unknown.</summary>
        public int Where { get; }

        public string OriginalValue => Link;

        public int OriginalLength => Link?.Length ?? 0;

        public bool OriginalAbsPath => UnescapedLink != null && Path.IsPathRooted(UnescapedLink);
    }
}
