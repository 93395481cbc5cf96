/*
 * Builds the metadata part of a search plan and creates search field objects. The fluent setters
 * fill one SearchMeta. Build hands that SearchMeta to the owning SearchPlanBuilder, starts a new
 * one, and returns the plan builder so chaining can continue. Build(XElement) reads child elements
 * and sends them through the same setters before calling Build. Factory creates SearchField
 * instances from field info or from XML attributes.
 */
using System;
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
    sealed class SearchMetaBuilder : ISearchMetaBuilder
    {
        readonly SearchPlanBuilder     fSearchPlanBuilder;
        /// <summary>
        /// The metadata being filled. It is replaced after each Build, so later setter calls never
        /// change an instance that has already been handed over.
        /// </summary>
        SearchMeta                     fSearchMeta;
        
        public SearchMetaBuilder(SearchPlanBuilder searchPlanBuilder)
        {
            fSearchPlanBuilder = searchPlanBuilder;
            // Gives the setters an instance to write into from the first call.
            _Initialize();
        }

        public ISearchMetaBuilder SetId(string id)
        {
            id.EnsureContent(@"id");
            fSearchMeta.Id = id;
            return this;
        }

        public ISearchMetaBuilder SetName(string name)
        {
            name.EnsureContent(@"name");
            fSearchMeta.Name = name;
            return this;
        }

        public ISearchMetaBuilder SetListRelativeUrl(string listRelativeUrl)
        {
            listRelativeUrl.EnsureContent(@"listRelativeUrl");
            fSearchMeta.ListRelativeUrl = listRelativeUrl;
            return this;
        }

        public ISearchMetaBuilder SetFolderRelativeUrl(string folderRelativeUrl)
        {
            folderRelativeUrl.EnsureContent(@"folderRelativeUrl");
            fSearchMeta.FolderRelativeUrl = folderRelativeUrl;
            return this;
        }

        public ISearchMetaBuilder SetRecursive(bool recursive)
        {
            fSearchMeta.IsRecursive = recursive;
            return this;
        }

        public ISearchMetaBuilder SetShared(bool shared)
        {
            fSearchMeta.IsShared = shared;
            return this;
        }

        public ISearchMetaBuilder SetRowLimit(int rowLimit)
        {
            // A limit of zero or below becomes 1000. For example, 0 or -5 gives 1000, and 50 stays
            // 50.
            fSearchMeta.RowLimit = rowLimit > 0 ? rowLimit : 1000;
            return this;
        }

        public ISearchPlanBuilder Build()
        {
            // The meta is installed before the reset. Reversing the two steps would hand over an
            // empty meta.
            fSearchPlanBuilder.InstallSearchMeta(fSearchMeta);
            _Initialize();
            return fSearchPlanBuilder;
        }

        public ISearchPlanBuilder Build(XElement metaElem)
        {
            // For a null element no setter runs, so an empty SearchMeta is installed. Its RowLimit
            // is 0, because the 1000 default only comes from SetRowLimit.
            if (metaElem != null)
            {
                // XML values pass through the same setters. A RowLimit read as zero or below
                // therefore also becomes 1000.
                this.SetId(metaElem.ChildElemString(@"Id"))
                    .SetName(metaElem.ChildElemString(@"Name"))
                    .SetListRelativeUrl(metaElem.ChildElemString(@"ListRelativeUrl"))
                    .SetFolderRelativeUrl(metaElem.ChildElemString(@"FolderRelativeUrl"))
                    .SetRecursive(metaElem.ChildElemBool(@"IsRecursive"))
                    .SetShared(metaElem.ChildElemBool(@"IsShared"))
                    .SetRowLimit(metaElem.ChildElemInt(@"RowLimit"));
            }
            return Build();
        }

        void _Initialize() => fSearchMeta = new SearchMeta();

    } // class SearchMetaBuilder

    static class Factory
    {
        /// <summary>
        /// The sort direction is None unless a caller passes one.
        /// </summary>
        public static ISearchField CreateField(Library.Profile.IFieldInfo    fieldInfo, 
                                               Library.Model.SortDirection   direction = Library.Model.SortDirection.None)
        {
            return new SearchField {
                                    Name          = fieldInfo.Name,
                                    DisplayName   = fieldInfo.DisplayName,
                                    Type          = fieldInfo.Type,
                                    SortDirection = direction
                                  };
        }

        public static ISearchField CreateField(XElement fieldElem)
        {
            // Type and SortDirection are parsed with ToEnum, using String and None as the
            // fallbacks.
            var type = fieldElem.AttrString(@"Type").ToEnum<Library.Profile.FieldType>(Library.Profile.FieldType.String);
            var sort = fieldElem.AttrString(@"SortDirection").ToEnum<Library.Model.SortDirection>(Library.Model.SortDirection.None);
            return new SearchField {
                                    Name          = fieldElem.AttrString(@"Name"),
                                    DisplayName   = fieldElem.AttrString(@"DisplayName"),
                                    Type          = type,
                                    SortDirection = sort
                                   };
        }

    } // class Factory
} // namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
