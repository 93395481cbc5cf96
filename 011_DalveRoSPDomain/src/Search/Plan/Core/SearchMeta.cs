/*
 * Holds a plan's identity, list and folder location, recursion and sharing flags, and row limit.
 * It matches paths against these values and saves them under the element names that
 * SearchMetaBuilder.Build(XElement) reads.
 */
using System.Xml.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Domain.Search.Plan.Core
{
    sealed class SearchMeta : ISearchMeta
    {
        public string  Id                 { get; internal set; }

        public string  Name               { get; internal set; }

        public string  ListRelativeUrl    { get; internal set; }

        public string  FolderRelativeUrl  { get; internal set; }

        public bool    IsRecursive        { get; internal set; }
        
        public bool    IsShared           { get; internal set; }
        
        public int     RowLimit           { get; internal set; }

        /// <summary>
        /// Compares the list path ignoring case.
        /// </summary>
        public bool    FromList(string listPath)
                                          => ListRelativeUrl.MatchIgnoreCase(listPath);

        /// <summary>
        /// A shared plan applies to every path. Otherwise this is a plain case-insensitive prefix
        /// test, so the folder "/Docs" matches "/docs/a" and also "/DocsArchive".
        /// </summary>
        public bool    CanApplyTo(string nodePath)
                                          => IsShared
                                             || nodePath.StartsWithIgnoreCase(FolderRelativeUrl);

        /// <summary>
        /// The bool and int values are written as element text, for example "true" and "1000".
        /// </summary>
        public XElement Save()
        {
            return new XElement(@"Meta",
                new XElement(@"Id",                 Id),
                new XElement(@"Name",               Name),
                new XElement(@"ListRelativeUrl",    ListRelativeUrl),
                new XElement(@"FolderRelativeUrl",  FolderRelativeUrl),
                new XElement(@"IsRecursive",        IsRecursive),
                new XElement(@"IsShared",           IsShared),
                new XElement(@"RowLimit",           RowLimit)
            );
        }

    } // class SearchMeta
} // namespace DalveRo.SP.Domain.Search.Plan.Core
